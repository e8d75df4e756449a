/*
 * Log entry for an equipment item. `FormattedMessage` maps the entry type to an Android string
 * resource name, looks that name up in the app package and fills its positional arguments from
 * `MessageArguments`. Two usage types return fixed text instead. Being a struct, an entry is
 * copied on assignment.
 */
using System;
using Newtonsoft.Json;
using Android.App;

namespace AppLibrary.Model;

public struct EquipmentLogEntry
{
    public EquipmentLogEntryType Type;
    public int Id;
    public int EquipmentId;
    public DateTime Created;
    public string User;
    public int UserId;
    public int StatusId;
    public string[] MessageArguments;
    public string Note;
    public int SchemeResponseHeaderId;
    public int SchemeValidationId;
    /// <summary>
    /// Display color, excluded from JSON.
    /// </summary>
    [JsonIgnore]
    public string HexColor;


    [JsonIgnore]
    public string FormattedMessage
    {
        get
        {
            // Entry types without a case below leave this empty before the resource lookup.
            var resourceValue = "";
            switch (Type)
            {
                case EquipmentLogEntryType.Created:
                    resourceValue = "EQUIPMENT_ADMINISTRATION_CREATED";
                    break;
                case EquipmentLogEntryType.Moved:
                    resourceValue = "EQUIPMENT_ADMINISTRATION_MOVED";
                    break;
                case EquipmentLogEntryType.Delivered:
                    resourceValue = "EQUIPMENT_ADMINISTRATION_DELIVERED";
                    break;
                case EquipmentLogEntryType.StatusChanged:
                    resourceValue = "EQUIPMENT_ADMINISTRATION_STATUS_CHANGED";
                    break;
                // These two types return fixed text directly, without any resource lookup or
                // arguments.
                case EquipmentLogEntryType.UsageCheckedIn:
                    return "I brug checket ind TODO";
                case EquipmentLogEntryType.UsageCheckedOut:
                    return "I brug checket ud TODO";
                case EquipmentLogEntryType.Updated:
                    resourceValue = "EQUIPMENT_ADMINISTRATION_UPDATED";
                    break;
                case EquipmentLogEntryType.Inspection:
                    resourceValue = "EQUIPMENT_ADMINISTRATION_INSPECTED";
                    break;
            }

            // `GetIdentifier` returns 0 when no string resource of that name exists in the
            // package. In that case the resource name itself is returned as the message.
            int resourceId = Application.Context.Resources.GetIdentifier(resourceValue, "string", Application.Context.PackageName);
            if (resourceId == 0) // Not a valid resource
            {
                return resourceValue;
            }
            else
            {
                // Converts the Android positional specifiers %1$s to %4$s into .NET {0} to {3};
                // only those four are mapped. "Moved from %1$s to %2$s" with ["A","B"] gives
                // "Moved from A to B". `string.Format` throws if the text refers to more arguments
                // than `MessageArguments` holds.
                var formattedMessage = Application.Context.Resources.GetString(resourceId).Replace("%1$s", "{0}").Replace("%2$s", "{1}").Replace("%3$s", "{2}").Replace("%4$s", "{3}");
                return string.Format(formattedMessage, MessageArguments);
            }
        }
    }
}
