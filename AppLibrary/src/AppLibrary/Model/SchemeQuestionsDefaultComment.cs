/*
 * Predefined comment text belonging to the category identified by CategoryId.
 */
namespace AppLibrary.Model
{
	public class SchemeQuestionsDefaultComment
	{
		public int Id { get; set; }
		public string Value { get; set; }
		public int CategoryId { get; set; }

		public SchemeQuestionsDefaultComment()
		{
		}
    }
}
