/*
 * Comment item carrying only a name string.
 */
namespace AppLibrary.NewDesign
{
    public struct CommentItem
    {
        public string Name;
    }
}
