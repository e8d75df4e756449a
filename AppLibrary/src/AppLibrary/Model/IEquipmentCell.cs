namespace AppLibrary.Model
{
    /// <summary>
    /// Row of the equipment list: a piece of equipment or a section.
    /// </summary>
    public interface IEquipmentCell
    {
    }
}
