namespace AppLibrary.Model
{
    /// <summary>
    /// Interval of a rule: Value1 is the lower bound and Value2 the upper bound, each with its
    /// operator; blank bounds are not checked. StatusId is the priority colour of a match.
    /// </summary>
    public class SchemeValidationRuleInterval
    {
        public int Id { get; set; }
        public int SchemeValidationRuleId { get; set; }
        public string Value1 { get; set; }
        public OperatorType Operator1 { get; set; }
        public string Value2 { get; set; }
        public OperatorType Operator2 { get; set; }
        public int StatusId { get; set; }
        public SchemeValidationRuleIntervalEvent Event { get; set; }

        public enum OperatorType
        {
            Equal,
            LessThan,
            LessThanOrEqual
        }
    }
}
