using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Newtonsoft.Json;

namespace AppLibrary.Model
{
    /// <summary>
    /// Marking on a drawing (table drawing_response). RowId is the id of the marked scheme
    /// response, documentation or task, and TypeId says which (see MarkedDrawingType). Coordinates
    /// are what is stored and sent; Points is the same list as drawing points.
    /// </summary>
    public class MarkedDrawing
    {
        public int Id { get; set; }
        public Guid DrawingUId { get; set; }
        public int RowId { get; set; }
        public int TypeId { get; set; }
        public int StatusId { get; set; }
        public int PosX { get; set; }
        public int PosY { get; set; }
        public bool WithLines { get; set; }
        public byte[] Image { get; set; }
        public List<Coord> Coordinates { get; set; }

        [JsonIgnore]
        public List<Point> Points => Coordinates == null ? new List<Point>() : Coordinates.Select(c => new Point(c.X, c.Y)).ToList();

        public static List<Coord> PointsToCoords(List<Point> points)
        {
            return points.Select(p => new Coord { X = p.X, Y = p.Y }).ToList();
        }

        public class Coord
        {
            public int X { get; set; }
            public int Y { get; set; }
        }
    }
}
