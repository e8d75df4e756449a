/*
 * Exit modes numbered 0 to 4; None is an alias of Cancel.
 */
namespace AppLibrary.NewDesign
{
    public enum ExitMode
    {
        Cancel = 0x00,
        Local = 0x01,
        Server = 0x02,
        ShowInspectionNote = 0x03,
        AddEquipmentAdministrationInspectionNote = 0x04,
        None = Cancel
    }
}
