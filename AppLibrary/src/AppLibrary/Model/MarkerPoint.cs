/*
 * X/Y coordinate pair, used as the marker position of a predefined checkpoint.
 */
namespace AppLibrary.Model
{
	public struct MarkerPoint
    {
		public double X;
		public double Y;

		public MarkerPoint (double x, double y)
		{
			X = x;
			Y = y;
		}
    }
}
