namespace AppLibrary.Model
{
    /// <summary>
    /// Answer option of a list question; an option may carry its own validation rule (0 = none).
    /// </summary>
    public class SchemeQuestionAnswerOption
    {
        public int Id { get; set; }
        public int QuestionId { get; set; }
        public string Text { get; set; }
        public int OrderBy { get; set; }
        public int SchemeValidationRuleId { get; set; }
    }
}
