/*
 * One stored value option of an equipment field, ordered by OrderBy.
 */
namespace AppLibrary
{
    public class EquipmentFieldValueOption
    {
        public int Id { get; set; }
        public int EquipmentFieldId { get; set; }
        public string Value { get; set; }
        public int OrderBy { get; set; }
    }
}
