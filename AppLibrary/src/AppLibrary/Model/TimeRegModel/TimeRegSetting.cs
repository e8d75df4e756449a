/*
 * Time registration settings for a project: entry mode, break handling, required fields, time
 * interval and the questions with their options and values.
 */
using System.Collections.Generic;

namespace AppLibrary.Model.TimeRegModel
{
    public class TimeRegSetting
    {
        /// <summary>
        /// Members have no explicit values, so `BreakTemplate` is 0 and `BreakField` is 1.
        /// </summary>
        public enum BreakModes
        {
            BreakTemplate,
            BreakField
        }
        /// <summary>
        /// `None` is -1 and the later members continue from it, so `ClockInOut` is 0. An unset
        /// `Mode` is therefore `ClockInOut`, not `None`.
        /// </summary>
        public enum TimeRegMode
        {
            None = -1,
            ClockInOut,
            StartEndTime,
            DateAndTime,
        }

        public TimeRegMode Mode { get; set; }
        public bool BlockChanges { get; set; }
        public BreakModes BreakMode { get; set; }
        public bool MustAnswerBreak { get; set; }
        public int TimeInterval { get; set; }
        public bool MustChooseActivity { get; set; }
        public bool MustWriteDescription { get; set; }
        public bool CanSelectMultipleActivities { get; set; }
        public List<TimeRegQuestion> TimeRegQuestions { get; set; }
        public List<TimeRegQuestionListOption> TimeRegQuestionListOptions { get; set; }
        public List<TimeRegQuestionValue> TimeRegQuestionValues { get; set; }
        public int ProjectId { get; set; }
    }
}
