/*
 * List item that carries only a section title and implements IListItem.
 */
namespace AppLibrary.NewDesign
{
    public struct SectionItem : IListItem
    {
        public string Title;
    }
}
