/*
 * Carries a task's id together with its old and new status values.
 */
namespace AppLibrary.Database
{
    public class UpdatedTask
    {
        public int TaskId { get; set; }
        public int OldStatus { get; set; }
        public int NewStatus { get; set; }
        public int NewStatusId { get; set; }
    }
}
