/*
 * Filter and settings holders for the overview screens. Most classes pair an On flag with one
 * object, such as a menu item, status, priority, scheme or progress type, so a list of them works
 * as a set of toggles. DrawingOverviewModel keeps lists of these and reads their On flags when
 * loading; for example, only AppFunctionItem and SchemeItem entries switched On contribute scheme
 * headers. SettingsState groups the enterprise, status and priority lists, with statuses keyed by
 * an int.
 */
using System.Collections.Generic;
using AppLibrary.Model;

namespace AppLibrary
{
    public class SettingsState
    {
        public List<EntrepriseItem> Entreprises { get; set; }
        public Dictionary<int, List<StatusItem>> Statuses { get; set; }
        public List<PriorityItem> Priorities { get; set; }
    }

    public class ScheduledItem
    {
        public bool On { get; set; }
        public ScheduleType ScheduleType { get; set; }
    }

    public class FilterItem<T>
    {
        public bool On { get; set; }
        public T Object { get; set; }
    }


    public class ListModeItem
    {
        public bool On { get; set; }
        public ListMode ListMode { get; set; }
    }

    public class EntrepriseItem
    {
        public bool On { get; set; }
        public Entreprise Entreprise { get; set; }
    }

    public class AppFunctionItem
    {
        public bool On { get; set; }
        public MenuItem MenuItem { get; set; }
    }

    public class StatusItem
    {
        public string MenuItemName { get; set; }
        public bool On { get; set; }
        public TaskStatus Status { get; set; }
    }

    public class PriorityItem
    {
        public bool On { get; set; }
        public ServicePriorityColor Priority { get; set; }
    }

    public class SchemeItem
    {
        public string MenuItemName { get; set; }
        public bool On { get; set; }
        public Scheme Scheme { get; set; }
    }

    public class ProgressItem
    {
        public bool On { get; set; }
        public ProgressType ProgressType { get; set; }
        public string Name { get; set; }
    }


    /// <summary>
    /// Groups tasks, their comments and their marked drawings in one object.
    /// </summary>
    public class TaskReadout
    {
        public List<Task> Tasks { get; set; }
        public List<TaskComment> TaskComments { get; set; }
        public List<MarkedDrawing> DrawingMarkings { get; set; }
    }
}
