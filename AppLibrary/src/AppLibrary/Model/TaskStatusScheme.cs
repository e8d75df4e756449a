namespace AppLibrary.Model
{
    /// <summary>
    /// Scheme linked to a task status (table TaskStatusScheme). Scheme, Answered, AnswerCount and
    /// HeaderId are filled on the device.
    /// </summary>
    public class TaskStatusScheme
    {
        public int TaskStatusId { get; set; }
        public int SchemeId { get; set; }
        public bool Required { get; set; }
        public int ProjectId { get; set; }
        public bool AllowMultipleAnswers { get; set; }
        public Scheme Scheme { get; set; }
        public bool Answered { get; set; }
        public int AnswerCount { get; set; }
        public int? HeaderId { get; set; }
    }
}
