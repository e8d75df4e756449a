using System.Collections.Generic;

namespace AppLibrary.Model
{
    /// <summary>
    /// What happens when an answer falls in an interval: an alert text or a task to create in one
    /// of TaskMenuItemIds. TaskMenuItemIds starts empty.
    /// </summary>
    public class SchemeValidationRuleIntervalEvent
    {
        public int Id { get; set; }
        public int IntervalId { get; set; }
        public EventType Type { get; set; }
        public string Alert { get; set; }
        public bool PictureMandatory { get; set; }
        public bool CommentMandatory { get; set; }
        public List<int> TaskMenuItemIds { get; set; }

        public SchemeValidationRuleIntervalEvent()
        {
            TaskMenuItemIds = new List<int>();
        }

        public enum EventType
        {
            Alert,
            CreateTaskInApp
        }
    }
}
