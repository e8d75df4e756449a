/*
 * Wraps one Drawing for the predefined-checkpoint screen. Load fetches the checkpoints for the
 * selected project and scheme and for the drawing's revision. GetDrawingData fetches the drawing's
 * image. CreateMarking turns a chosen checkpoint into the current marking and drawing on
 * DrawingOverviewModel. Load must complete before IsOverdue or CreateMarking, which read
 * PredefinedCheckpoints.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using AppLibrary.Localization;
using AppLibrary.Model;
using AppLibrary.NewDesign;
using AppLibrary.Service;
using Task = System.Threading.Tasks.Task;

namespace AppLibrary.ViewModels.NewDesign
{
    public class PredefinedRegistrationModel
    {
		public static string TextTasks => TextManager.Current.Get("App.PredefinedCheckpoints", "Tasks");
		/// <summary>
		/// Ordningsvarsel
		/// </summary>
		public static string TextSchemeResponses => TextManager.Current.Get("App.PredefinedCheckpoints", "SchemeResponses");
		/// <summary>
		/// Afventer
		/// </summary>
		public static string TextAwaiting => TextManager.Current.Get("App.PredefinedCheckpoints", "Awaiting");
		/// <summary>
		/// Over deadline
		/// </summary>
		public static string TextOverdue => TextManager.Current.Get("App.PredefinedCheckpoints", "Overdue");
		public static string TextInProgress => TextManager.Current.Get("App.PredefinedCheckpoints", "InProgress");
		/// <summary>
		/// Afventer godkendelse
		/// </summary>
		public static string TextAwaitingApproval => TextManager.Current.Get("App.PredefinedCheckpoints", "AwaitingApproval");
		public static string TextRejected => TextManager.Current.Get("App.PredefinedCheckpoints", "Rejected");
		/// <summary>
		/// Vis forudindstillede
		/// </summary>
		public static string TextShowPredefined => TextManager.Current.Get("App.PredefinedCheckpoints", "ShowPredefined");
		/// <summary>
		/// Opret ny
		/// </summary>
		public static string TextCreateNew => TextManager.Current.Get("App.PredefinedCheckpoints", "CreateNew");

		/// <summary>
		/// Null until Load completes; HasCheckpoints is false both for null and for an empty list.
		/// </summary>
		public List<PredefinedCheckpoint> PredefinedCheckpoints { get; private set; } = null;
        private Drawing drawing;

        /// <summary>
        /// Static, so it is shared by every instance; the constructor and the newest instance's
        /// finalizer reset it to null, and CreateMarking sets it.
        /// </summary>
        public static string LocationText { get; set; } = null;
        private static int lastInstanceNumber;
        /// <summary>
        /// Field initializers run before the constructor body, so the first instance gets 1 and the
        /// second 2, and lastInstanceNumber then holds the newest instance's number.
        /// </summary>
        private readonly int instanceNumber = ++lastInstanceNumber;

        /// <summary>
        /// Null until GetDrawingData stores downloaded bytes, unless the drawing already carried an
        /// image.
        /// </summary>
        public byte[] DrawingImage => drawing.Image;
        public int DrawingRevId => drawing.RevId;
        public (int width, int height) JpgSize => (drawing.JpgWidth, drawing.JpgHeight);
        public bool HasCheckpoints => PredefinedCheckpoints != null && PredefinedCheckpoints.Count > 0;

        public PredefinedRegistrationModel(Drawing drawing)
        {
            this.drawing = drawing;
            LocationText = null;
        }

        /// <summary>
        /// Clears the shared LocationText when the newest instance is collected; an older one
        /// leaves the value that a newer instance set.
        /// </summary>
        ~PredefinedRegistrationModel()
        {
            if (instanceNumber == lastInstanceNumber)
                LocationText = null;
        }

        public bool IsOverdue(int predefinedCheckpointId)
        {
            var predefined = PredefinedCheckpoints.FirstOrDefault(x => x.Id == predefinedCheckpointId);
            // A checkpoint without a deadline is never overdue; otherwise it is compared with
            // local time.
            if (predefined.Deadline.HasValue)
            {
                return predefined.Deadline.Value < DateTime.Now;
            }
            return false;
        }


        /// <summary>
        /// Load predefined checkpoints
        /// </summary>
        public async Task Load()
        {
            PredefinedCheckpoints = await Helper.Current.GetPredefinedCheckpoints(ProjectModel.Current.SelectedProjectId, SchemeModel.Current.SelectedScheme.Id, drawing.RevId);
        }

        public void CreateMarking(int predefinedId)
        {
            MarkerPoint location = new MarkerPoint();
            // The loop does not stop at a match, so the last checkpoint with the id wins; with no
            // match the marker stays a new MarkerPoint and LocationText keeps its previous value.
            foreach (var cp in PredefinedCheckpoints)
            {
                if (cp.Id == predefinedId)
                {
                    location = cp.Marker;
                    LocationText = cp.LocationText;
                }
            }

            var model = DrawingOverviewModel.Current;
            // The marking carries the checkpoint id and a single point from the marker, each
            // coordinate cast to int, so a fractional value such as 12.7 becomes 12.
            model.CurrentMarking = new SharedModel.MarkingData()
            {
                Id = predefinedId,
                Points = new List<System.Drawing.Point>(new System.Drawing.Point[] { new System.Drawing.Point() { X = (int)location.X, Y = (int)location.Y } })
            };

            DrawingOverviewModel.Current.CurrentDrawing = drawing;
        }

        public async Task<bool> GetDrawingData()
        {
            // The revision-based PDF download is tried first; on failure HasImage is cleared and
            // Helper's drawing data is fetched instead.
            Result imageData = await DrawingService.Current.GetDrawing(drawing.RevId, isRevId: true);
            if (!imageData.Success)
            {
                drawing.HasImage = false;
                imageData = await Helper.Current.GetDrawingDataAsync(drawing, false);
            }
            if (imageData.Success)
            {
                // Bytes are stored only from whichever attempt succeeded, and the return value
                // reports that success.
                drawing.Image = (byte[])imageData.Data;
            }
            return imageData.Success;
        }

    }
}
