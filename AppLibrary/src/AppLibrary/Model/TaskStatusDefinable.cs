/*
 * Settings for one task status in a workflow: start flag, required scheme and text fields, allowed
 * next statuses, backward moves, notification, edit mode and portal visibility. `RequiredSchemeId`
 * is the only nullable id.
 */
using System.Collections.Generic;
using AppLibrary.Model.TimeRegModel;

namespace AppLibrary.Model
{
    public class TaskStatusDefinable
    {
        public int Id { get; set; }
        public int StatusId { get; set; }
        public bool StartStatus { get; set; }
        public int? RequiredSchemeId { get; set; }
        public List<int> RequiredTextFields { get; set; }
        public bool NotifyOnChange { get; set; }
        public bool PreviousAllowed { get; set; }
        public List<int> NextStatusIds { get; set; }
        public TaskStatusDefinableEditMode EditMode { get; set; }
        public bool ShowOnCustomerPortal { get; set; }
    }
}
