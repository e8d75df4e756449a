/*
 * Task list filter settings with value equality, plus the item kinds a task list can hold: date
 * headers, status sections and a load-more marker, each implementing `TaskListItem`.
 */
using System.Linq;

namespace AppLibrary.Model
{
    public class TaskListSettings
    {
        public int[] AppFunctionIds;
        public int TaskListId;
        public int ProjectId;
        public int MasterProjectId;
        public int[] StatusIds;
        public bool ShowAll;
        public ScheduledTypes ScheduledTypes;
        public int[] PriorityIds;
        public int[] EntrepriseIds;
        public int[] ExcludeTasks;

        /// <summary>
        /// Arrays are compared element by element in order, so [1,2] and [2,1] differ.
        /// `SequenceEqual` throws if any compared array is null on either side. `MasterProjectId`
        /// and `ExcludeTasks` are not compared.
        /// </summary>
        public override bool Equals(object obj)
        {
            var o = obj as TaskListSettings;
            return o != null
               && AppFunctionIds.SequenceEqual(o.AppFunctionIds)
                && TaskListId == o.TaskListId
                && ProjectId == o.ProjectId
                && StatusIds.SequenceEqual(o.StatusIds)
                && ShowAll == o.ShowAll
                && ScheduledTypes == o.ScheduledTypes
                && PriorityIds.SequenceEqual(o.PriorityIds)
                && EntrepriseIds.SequenceEqual(o.EntrepriseIds);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }

    /// <summary>
    /// A struct, so it is boxed whenever it is held as a `TaskListItem`.
    /// </summary>
    public struct DateSection : TaskListItem
    {
        public string SectionTitle { get; set; }
    }

    /// <summary>
    /// Section header with status code, position, display state, paging index and counts.
    /// </summary>
    public class TaskListSection : TaskListItem
    {
        public TaskStatusCode Code;
        public int Index;
        public string Name;
        public string HexColor;
        public bool Open;
        public bool Visible;
        public int PageIndex;
        public int MineCount;
        public int Count;
        public int TotalCount;
    }

    public class LoadMoreTasksItem : TaskListItem
    {
        public int SectionIndex;
    }
}
