/*
 * Named category holding a list of comment items.
 */
using System.Collections.Generic;

namespace AppLibrary.NewDesign
{
    public struct CategoryItem
    {
        public string Name;
        public List<CommentItem> Comments;
    }
}
