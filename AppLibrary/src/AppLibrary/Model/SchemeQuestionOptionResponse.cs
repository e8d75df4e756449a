namespace AppLibrary.Model
{
    /// <summary>
    /// Chosen option of an answer (table schemes_question_option_response).
    /// </summary>
    public class SchemeQuestionOptionResponse
    {
        public int Id { get; set; }
        public int SchemeQuestionResponseId { get; set; }
        public int SchemeQuestionOptionId { get; set; }
        public string Comment { get; set; }
        public int StatusId { get; set; }
    }
}
