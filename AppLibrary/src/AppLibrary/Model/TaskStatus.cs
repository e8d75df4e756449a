using System.Collections.Generic;

namespace AppLibrary.Model
{
    /// <summary>
    /// Task status of a menu item (table TaskStatus). Code is StatusCode read as TaskStatusCode.
    /// </summary>
    public class TaskStatus
    {
        public int StatusId { get; set; }
        public int MenuItemId { get; set; }
        public string Status { get; set; }
        public int StatusCode { get; set; }
        public string Color { get; set; }
        public bool RequireDocumentation { get; set; }
        public bool RequireComment { get; set; }
        public TaskStatusCode Code => (TaskStatusCode)StatusCode;
        public List<TaskStatusScheme> TaskStatusSchemes { get; set; }
        public TaskStatusDefinable TaskStatusDefinable { get; set; }
    }
}
