/*
 * Counts of tasks, images and drawings, with the space they require both as a number and as text.
 */
namespace AppLibrary.Model
{
	public class TaskReadoutMeta
	{
		public int TaskCount { get; set; }
		public int ImageCount { get; set; }
		public int DrawingsCount { get; set; }
		public long RequiredSpace { get; set; }
		public string RequiredSpaceString { get; set; }

		public TaskReadoutMeta()
		{
		}
    }
}
