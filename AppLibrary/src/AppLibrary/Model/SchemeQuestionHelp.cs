using System;
using System.Collections.Generic;

namespace AppLibrary.Model
{
    /// <summary>
    /// Help for a question on a project: text, image and documents (document id to name). Docs
    /// starts empty.
    /// </summary>
    public class SchemeQuestionHelp
    {
        public int Id { get; set; }
        public int SchemeQuestionId { get; set; }
        public int ProjectId { get; set; }
        public HelpTypes HelpType { get; set; }
        public string HelpText { get; set; }
        public string HelpImage { get; set; }
        public Dictionary<Guid, string> Docs { get; set; }

        public SchemeQuestionHelp()
        {
            Docs = new Dictionary<Guid, string>();
        }

        /// <summary>
        /// Stored and sent as its number; no value is named in the app.
        /// </summary>
        public enum HelpTypes
        {
        }
    }
}
