/*
 * Bubble content with left and right texts, an id and a type id.
 */
namespace AppLibrary.NewDesign
{
    public struct BubbleContentItem
    {
        public string LeftText;
        public string RightText;
        public int Id;
        public int TypeId;
    }
}
