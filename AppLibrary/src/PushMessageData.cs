/*
 * Holds a push notification's payload for JSON serialization. Title and Message store Android
 * string-resource names, not display text. The two localized properties look that resource up by
 * name at read time and turn Android's positional %n$s markers into .NET {n-1} slots, so the
 * stored args fill them in order.
 */
using Android.App;
using AppLibrary;
using Newtonsoft.Json;
using System;

public class PushMessageData
{
    public int Id;
    public string Identifier;
    public string Data;
    public DateTime Date;
    public PushMessageType MessageType;
    public string Title;
    public string Message;    
    public string[] MessageArgs;
    public string[] TitleArgs;
    public int AndroidNotificationId;
    public int LinkedId;
    public string LinkedGuid;
    public DisplayMode DisplayMode;
    public bool Sticky;

    /// <summary>
    /// Kept out of JSON because the value is computed from the resource and args at read time.
    /// </summary>
    [JsonIgnore]
    public string LocalizedTitle
    {
        get
        {
            var resourceId = Application.Context.Resources.GetIdentifier(Title, "string", Application.Context.PackageName);
            // Only markers %1$s to %4$s are converted, so a title resource may use at most four
            // args.
            return string.Format(Application.Context.Resources.GetString(resourceId).Replace("%1$s", "{0}").Replace("%2$s", "{1}").Replace("%3$s", "{2}").Replace("%4$s", "{3}"), TitleArgs);
        }
    }

    [JsonIgnore]
    public string LocalizedMessage
    {
        get
        {
            var resourceId = Application.Context.Resources.GetIdentifier(Message, "string", Application.Context.PackageName);
            // Messages allow a fifth argument, %5$s, which becomes {4}.
            return string.Format(Application.Context.Resources.GetString(resourceId).Replace("%1$s", "{0}").Replace("%2$s", "{1}").Replace("%3$s", "{2}").Replace("%4$s", "{3}").Replace("%5$s", "{4}"), MessageArgs);
        }
    }
}
