/*
 * Holds one selectable entry of a question list, with its options.
 */
namespace AppLibrary.NewDesign
{
	public class QuestionItem : QuestionListItem
	{
		public int Id;
		public string Text;
		public bool AllowMultiple;
		public bool Selectable = true;
		public QuestionItem()
		{
		}
	}
}
