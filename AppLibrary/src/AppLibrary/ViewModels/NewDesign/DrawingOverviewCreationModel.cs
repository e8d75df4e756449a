/*
 * Collects the markings shown while creating markings from the drawing overview.
 * AddOverviewMarkings rebuilds markings from elsewhere as new gray MarkingData objects.
 * SaveMarking stores a new marking against the task that TaskModel has just begun and adds it both
 * to DrawingOverviewModel.Current.CurrentPoints and to this model's own list. DataMarkings then
 * returns the model's own markings followed by the gray ones.
 */
using AppLibrary.NewDesign;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;

namespace AppLibrary.ViewModels.NewDesign
{
    public class DrawingOverviewCreationModel
    {
        private List<SharedModel.MarkingData> _markings;
        private List<SharedModel.MarkingData> _otherMarkings;

        /// <summary>
        /// Builds a new list on each read and needs AddOverviewMarkings to have run, since AddRange
        /// throws on a null collection.
        /// </summary>
        public List<SharedModel.MarkingData> DataMarkings
        {
            get
            {
                var res = new List<SharedModel.MarkingData>();
                res.AddRange(_markings);
                res.AddRange(_otherMarkings);
                return res;
            }
        }

        public DrawingOverviewCreationModel()
        {
            _markings = new List<SharedModel.MarkingData>();
        }

        public void AddOverviewMarkings(List<SharedModel.MarkingData> otherMarkings)
        {
            // Replaces any earlier set; only the new objects are recolored, not the list passed
            // in.
            _otherMarkings = otherMarkings.Select(x => new SharedModel.MarkingData(x)).ToList();
            _otherMarkings.ForEach(x => { x.Color = Color.Gray; });
        }

        public async Task SaveMarking(List<Point> points, Guid guid, bool drawLines)
        {
            // Begin is called first so that CurrentTaskId reflects it when RowId is set below.
            TaskModel.Current.Begin(null);
            TaskModel.Current.FromOverview = true;
            var markedDrawing = new Model.MarkedDrawing()
            {
                DrawingUId = guid,
                Image = null,
                RowId = TaskModel.Current.CurrentTaskId,
                TypeId = 400,
                Coordinates = Model.MarkedDrawing.PointsToCoords(points),
                WithLines = drawLines
            };
            var result = Helper.Current.SaveMarkedDrawing(markedDrawing);

            // The save runs synchronously, and result.Data is unboxed as the int marking id before
            // placement setup in Task mode.
            LocationModel.Current.MarkingId = (int)result.Data;
            await LocationModel.Current.Setup(PlacementMode.Task);

            if (DrawingOverviewModel.Current.CurrentPoints == null)
            {
                DrawingOverviewModel.Current.CurrentPoints = new List<SharedModel.MarkingData>();
            }

            var marking = new SharedModel.MarkingData()
            {
                Points = points,
                Letter = "",
                DrawLines = drawLines
            };
            DrawingOverviewModel.Current.CurrentPoints.Add(marking);
            _markings.Add(marking);
        }
    }
}
