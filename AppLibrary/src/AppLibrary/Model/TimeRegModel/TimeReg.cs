/*
 * Time registration with user, project, start, minutes, optional pause, activities, description
 * and question responses. It also holds a server status and a server id.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace AppLibrary.Model.TimeRegModel;

public class TimeReg
{
    /// <summary>
    /// Values are explicit, so the default `ServerStatus` of a new instance is 0, which is neither
    /// member.
    /// </summary>
    public enum ServerStatusType
    {
        ReadyForUpload = 3,
        Uploaded = 10
    }

    public int Id { get; set; }
    public int UserId { get; set; }
    public int ProjectId { get; set; }
    public DateTime Start { get; set; }
    public int Minutes { get; set; }
    public int Status { get; set; }
    public TimeSpan? Pause { get; set; }
    public List<int> ActivityIds { get; set; }
    public string Description { get; set; }
    public List<TimeRegResponse> Responses { get; set; }
    public TimeReg.ServerStatusType ServerStatus { get; set; }

    /// <summary>
    /// Starts `Responses` as an empty list so a new instance can be added to at once.
    /// </summary>
    public TimeReg()
    {
        Responses = new List<TimeRegResponse>();
    }

    /// <summary>
    /// `TitleLabel` and `DetailLabel` are display text, excluded from JSON.
    /// </summary>
    [JsonIgnore]
    public string TitleLabel { get; set; }
    [JsonIgnore]
    public string DetailLabel { get; set; }
    public int ServerId { get; set; }
}
