/*
 * Clock-in record with an id, a project and a date-time.
 */
using System;

namespace AppLibrary.Model.TimeRegModel;

public class ClockIn
{
    public int Id { get; set; }
    public int ProjectId { get; set; }
    public DateTime Date { get; set; }
}
