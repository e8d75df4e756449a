/*
 * Checkpoint placed at a marker point on a drawing revision and tied to a scheme and response
 * header. Deadline, done and deleted times are nullable.
 */
using System;

namespace AppLibrary.Model
{
	public class PredefinedCheckpoint
	{
		public int Id { get; set; }
		public string LocationText { get; set; }
		public int SchemeId { get; set; }
		public int SchemeResponseHeaderId { get; set; }
		public int DrawingRevId { get; set; }
		public int UserId { get; set; }
		public int ProjectId { get; set; }
		public MarkerPoint Marker { get; set; }
		public DateTime? Deadline { get; set; }
		public DateTime? Done { get; set; }
		public DateTime? Deleted { get; set; }

		public PredefinedCheckpoint()
		{
		}
    }
}
