/*
 * Represents a comment on a task, with its author, status and the scheme response headers attached
 * to it. ProjectId and IsDraft are kept out of JSON, and the constructor starts the header list
 * empty.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace AppLibrary.Model
{
    public class TaskComment{
        public int Id { get; set; }
        public int TaskId { get; set; }
        public string Comment { get; set; }
        public DateTime Datetime { get; set; }
        public int UserId { get; set; }
        public string UserName { get; set; }
        [JsonIgnoreAttribute()]
        public int ProjectId { get; set; }
        public int StatusId { get; set; }
        public int DocumentationHeaderId { get; set; }
		public bool DidChangeStatus { get; set; }
        public List<SchemeResponseHeaderMinimal> SchemeResponseHeaders { get; set; }

        public int ServerId { get; set; }
        public int PreviousStatusId { get; set; }

        public int Status { get; set; }

        public TaskCommentStatusType TaskCommentStatus
        {
            // As in Task, Enum.Parse of the numeric Status accepts undefined numbers; setting it
            // leaves StatusId unchanged.
            get { return (TaskCommentStatusType)Enum.Parse(typeof(TaskCommentStatusType), Status.ToString()); }
            set { Status = (int)value; }
        }

        [JsonIgnore]
        public bool IsDraft { get; set; }

        public TaskComment()
        {
            SchemeResponseHeaders = new List<SchemeResponseHeaderMinimal>();
        }

        /// <summary>
        /// Uses the same numbers as the matching Task statuses.
        /// </summary>
        public enum TaskCommentStatusType
        {
            Created = 1,
            TaskCommentWaitingForScheme = 3,
            ReadyForUpload = 5,
            Uploaded = 10
        }
    }
}
