/*
 * Holds one marking's points, line flag, optional color, letter and id; the copy constructor
 * shares the same Points list.
 */
using System.Collections.Generic;
using System.Drawing;

namespace SharedModel {
	public class MarkingData {
		public List<Point> Points;
		public bool DrawLines;
		public Color? Color;
		public string Letter;
		public int Id;

		public MarkingData() { }

		public MarkingData (MarkingData toCopy)
		{
			Points = toCopy.Points;
			DrawLines = toCopy.DrawLines;
			Color = toCopy.Color;
			Letter = toCopy.Letter;
			Id = toCopy.Id;
		}
	}
}
