/*
 * Pairs a created task's id with its comment's id.
 */
namespace AppLibrary.Model
{
	public class TaskCreateResult
	{
		public int TaskId { get; set; }
		public int CommentId { get; set; }
	}
}
