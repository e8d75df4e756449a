/*
 * Reduced task record: ids, status, task number, first text, GPS position, project, priority and
 * address.
 */
namespace AppLibrary.Model
{
	public class MinimalTaskData
	{
		public int Id { get; set; }
		public int MenuItemId { get; set; }
		public int StatusId { get; set; }
		public int TaskNumber { get; set; }
		public string Text1 { get; set; }
		public double GpsX { get; set; }
		public double GpsY { get; set; }

		public int ProjectId { get; set; }

		public int PriorityId { get; set; }
		public string ProjectAddress { get; set; }

		public MinimalTaskData()
		{
		}
	}
}
