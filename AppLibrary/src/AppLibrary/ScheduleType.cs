/*
 * Plain two-value counterpart to the ScheduledTypes flags; its values cannot be combined.
 */
namespace AppLibrary {
    public enum ScheduleType
    {
        Scheduled,
        Unscheduled
    }
}
