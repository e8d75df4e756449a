using System.Collections.Generic;

namespace AppLibrary.Model
{
    /// <summary>
    /// Validation rule of a question or answer option: the intervals an answer is checked against.
    /// The RuleType numbers follow the question answer types.
    /// </summary>
    public class SchemeValidationRule
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public RuleType Type { get; set; }
        public List<SchemeValidationRuleInterval> Intervals { get; set; }

        public enum RuleType
        {
            YesNo = 1,
            OkNotOk = 2,
            ListValue = 3,
            Integer = 4,
            Double = 5,
            Date = 8
        }
    }
}
