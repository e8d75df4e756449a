/*
 * Named category for default comments; OrderBy gives its sort position.
 */
namespace AppLibrary.Model
{
	public class SchemeQuestionsDefaultCommentCategory
	{
		public int Id { get; set; }
		public string Name { get; set; }
		public int OrderBy { get; set; }

		public SchemeQuestionsDefaultCommentCategory()
		{
		}
    }
}
