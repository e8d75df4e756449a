namespace AppLibrary.Model
{
    /// <summary>
    /// Row of the task list: a task, a section or a load-more row.
    /// </summary>
    public interface TaskListItem
    {
    }
}
