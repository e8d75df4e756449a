/*
 * Question asked during time registration, together with its list options and stored values.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace AppLibrary.Model.TimeRegModel
{
    public class TimeRegQuestion
    {
        public int Id { get; set; }
        public int ProjectId { get; set; }
        public string Description { get; set; }
        public string HelpingText { get; set; }
        public QuestionType Type { get; set; }
        public bool MustAnswer { get; set; }
        public int YesValueId { get; set; }
        public int NoValueId { get; set; }
        public int OrderBy { get; set; }
        /// <summary>
        /// A new question defaults to no preselected yes/no answer.
        /// </summary>
        public YesNoDefaultType YesNoDefault { get; set; } = YesNoDefaultType.None;

        /// <summary>
        /// Numbers 0 to 5 are fixed explicitly; the `Description` attributes hold Danish display
        /// labels.
        /// </summary>
        public enum QuestionType
        {
            [Description("Heltal")]
            Integer = 0,
            [Description("Decimaltal")]
            Double = 1,
            [Description("Ja/Nej")]
            TrueFalse = 2,
            [Description("Liste")]
            List = 3,
            [Description("Tekst")]
            Text = 4,
            [Description("Tid")]
            Time = 5,
        }

        public enum YesNoDefaultType
        {
            None = 0,
            Yes = 1,
            No = 2
        }
    }

    /// <summary>
    /// List option tied to a question by `QuestionId`, with its value given by `ValueId`.
    /// </summary>
    public class TimeRegQuestionListOption
    {
        public int Id { get; set; }
        public int QuestionId { get; set; }
        public string Text { get; set; }
        public int ValueId { get; set; }
    }

    /// <summary>
    /// Stored answer value with an id.
    /// </summary>
    public class TimeRegQuestionValue
    {
        public int Id { get; set; }
        public string Value { get; set; }
    }
}
