/*
 * Represents a task in a project: its timing, location, text fields, assigned users, groups and
 * observers, and its status numbers. Status is exposed as the TaskStatusType enum through
 * TaskStatus, while StatusId is a separate value. Two URL properties, excluded from JSON, build
 * links for the drawing marking and the task PDF. The copy constructor creates a task from
 * another, sharing its user, group and entreprise id lists.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace AppLibrary.Model
{
    public class Task
    {
        public int Id { get; set; }
        public int ProjectId { get; set; }
        public DateTime Datetime { get; set; }
        public DateTime? Deadline { get; set; }
        public DateTime? StartDatetime { get; set; }
        public DateTime? RealDeadline { get; set; }
        public double GpsX { get; set; }
        public double GpsY { get; set; }
        public String Name { get; set; }
        public String Text1 { get; set; }
        public String Text2 { get; set; }
        public int StatusId { get; set; }
        public int? PreviousStatusId { get; set; }
        public decimal? NumberOfHours { get; set; }
        public List<int> UserIds { get; set; }
        public int UserId { get; set; }
        public int MenuItemId { get; set; }
        public bool IsMine { get; set; }
        public List<int> UserGroupIds { get; set; }
        public List<int> EntrepriseIds { get; set; }
        public List<int> ObserverUserIds { get; set; }
        public int TaskListId { get; set; }
        public int TaskNumber { get; set; }
        public Guid? DrawingMarkingUId { get; set; }
        [JsonIgnoreAttribute()]
        public String DrawingMarkingPath
        {
            get
            {
                // A null DrawingMarkingUId is formatted as an empty string, giving a link that
                // ends in "drawingMarkingGuid=".
                return Constants.BaseUrl + String.Format("DrawingMarking/GetDrawingMarking?drawingMarkingGuid={0}", DrawingMarkingUId);
            }
        }

        public int SchemeResponseId { get; set; }
        public int ServerId { get; set; }
        public int Status { get; set; }

        public TaskStatusType TaskStatus
        {
            // Enum.Parse on the numeric text also accepts numbers not defined in TaskStatusType,
            // so Status 0 gives (TaskStatusType)0 without throwing. Setting TaskStatus changes
            // Status only, not StatusId.
            get { return (TaskStatusType)Enum.Parse(typeof(TaskStatusType), Status.ToString()); }
            set { Status = (int)value; }
        }

        public int PriorityId { get; set; }
        public bool Hidden { get; set; }
        public int EquipmentListId { get; set; }
        public String ProjectAddress { get; set; }
        public String ProjectBreadcrumb { get; set; }
        public bool AutoCreate { get; set; }



        [JsonIgnoreAttribute()]
        public String GetPdfPath
        {
            get
            {
                // Built like the scheme header's PDF link, with this task's Id as taskId.
                return String.Format(String.Format(Constants.BaseUri, LoginHelper.Current.ApiKey) + "Task/GetTaskPdf/?taskId=" + Id.ToString());
            }
        }

        public List<TaskTextFieldValue> TaskTextFieldValues { get; set; }

        public Task()
        {
            UserIds = new List<int>();
            UserGroupIds = new List<int>();
            EntrepriseIds = new List<int>();
            ObserverUserIds = new List<int>();
        }

        /// <summary>
        /// this() runs first, but UserIds, UserGroupIds and EntrepriseIds are then replaced by the
        /// source's list objects, so edits to them affect both tasks; ObserverUserIds stays a new
        /// empty list. Id, ServerId, TaskNumber, Hidden and other unassigned members keep defaults,
        /// and TaskTextFieldValues stays null.
        /// </summary>
        public Task(Task taskToCopy) : this()
        {
            Datetime = taskToCopy.Datetime;
            StartDatetime = taskToCopy.StartDatetime;
            Deadline = taskToCopy.Deadline;
            RealDeadline = taskToCopy.RealDeadline;
            EntrepriseIds = taskToCopy.EntrepriseIds;
            GpsX = taskToCopy.GpsX;
            GpsY = taskToCopy.GpsY;
            MenuItemId = taskToCopy.MenuItemId;
            Name = taskToCopy.Name;
            NumberOfHours = taskToCopy.NumberOfHours;
            PriorityId = taskToCopy.PriorityId;
            ProjectBreadcrumb = taskToCopy.ProjectBreadcrumb;
            ProjectId = taskToCopy.ProjectId;
            Status = taskToCopy.Status;
            StatusId = taskToCopy.StatusId;
            TaskListId = taskToCopy.TaskListId;
            Text1 = taskToCopy.Text1;
            Text2 = taskToCopy.Text2;
            UserGroupIds = taskToCopy.UserGroupIds;
            UserId = taskToCopy.UserId;
            UserIds = taskToCopy.UserIds;
			AutoCreate = taskToCopy.AutoCreate;
        }

        /// <summary>
        /// Values skip numbers, so casts from unlisted integers give undefined members.
        /// </summary>
        public enum TaskStatusType
        {
            Created = 1,
            TaskWaitingForScheme = 3,
            ReadyForUpload = 5,
            Uploaded = 10,
            StoredTask = 20
        }
    }
}
