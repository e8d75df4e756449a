/*
 * Equipment scheme kinds, with None as the zero default.
 */
namespace AppLibrary.Model
{
    public enum EquipmentSchemeType
    {
        None,
        Inspection,
        EquipmentAdministration
    }
}
