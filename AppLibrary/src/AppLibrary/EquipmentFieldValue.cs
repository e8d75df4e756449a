/*
 * Holds one named field value attached to a piece of equipment.
 */
namespace AppLibrary
{
    public class EquipmentFieldValue
    {
        public int Id { get; set; }
        public int EquipmentId { get; set; }
        public int EquipmentFieldId { get; set; }
        public string Value { get; set; }
        public string FieldName { get; set; }

    }
}
