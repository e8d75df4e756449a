namespace AppLibrary.Model
{
    /// <summary>
    /// Field value of a question; ShowOnQuestionScreen shows it with the question.
    /// </summary>
    public class SchemesQuestionFieldValue
    {
        public int QuestionId { get; set; }
        public string FieldName { get; set; }
        public string Value { get; set; }
        public bool ShowOnQuestionScreen { get; set; }
    }
}
