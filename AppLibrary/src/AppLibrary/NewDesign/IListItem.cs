namespace AppLibrary.NewDesign
{
    /// <summary>
    /// Row of the inspection list: an inspection item or a section header.
    /// </summary>
    public interface IListItem
    {
    }
}
