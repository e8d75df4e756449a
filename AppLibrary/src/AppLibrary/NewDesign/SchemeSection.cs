/*
 * Section holding an id, a title and a question list, and implementing QuestionListItem.
 */
using System.Collections.Generic;

namespace AppLibrary.NewDesign
{
    public struct SchemeSection : QuestionListItem
    {
        public int Id;
        public string Title;
        public List<QuestionItem> Questions;
    }
}
