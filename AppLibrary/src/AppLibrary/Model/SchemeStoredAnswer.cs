using System;

namespace AppLibrary.Model
{
    /// <summary>
    /// Latest answer kept for a question on a project.
    /// </summary>
    public class SchemeStoredAnswer
    {
        public int SchemeQuestionId { get; set; }
        public int ProjectId { get; set; }
        public string Value { get; set; }
        public DateTime? Date { get; set; }
    }
}
