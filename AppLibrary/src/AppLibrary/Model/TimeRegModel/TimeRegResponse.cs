/*
 * One answer to a time registration question, linked by `TimeRegId` and `QuestionId`, with a value
 * name and a value.
 */
namespace AppLibrary.Model.TimeRegModel;

public class TimeRegResponse
{
    public int TimeRegId { get; set; }
    public int QuestionId { get; set; }
    public string ValueName { get; set; }
    public string Value { get; set; }
}
