/*
 * Four cell kinds: start time, deadline, real deadline and estimated hours.
 */
namespace AppLibrary.NewDesign
{
    public enum DateCellType
    {
        StartTime,
        Deadline,
        RealDeadline,
        EstimatedHours
    }
}
