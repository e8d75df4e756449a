/*
 * Kinds of equipment log entries, from Created at zero to Inspection at seven.
 */
namespace AppLibrary.Model {
    public enum EquipmentLogEntryType
    {
        Created,
        Moved,
        Delivered,
        StatusChanged,
        UsageCheckedIn,
        UsageCheckedOut,
        Updated,
        Inspection
    }
}
