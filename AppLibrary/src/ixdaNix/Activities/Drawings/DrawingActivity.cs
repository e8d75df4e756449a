/*
 * Shows a drawing's image in a zoomable view, collects marker points on it, and then does one of
 * two things. Either it saves them as the stored marking, or, while creating from a drawing, it
 * passes them to the task, documentation or scheme screen that DrawingOverviewModel's multiple
 * mode selects. OnCreate picks the drawing from LocationModel or DrawingOverviewModel, fetches the
 * image bytes if they are missing, and restores the stored marking. OnResume and OnPause attach
 * and detach the undo and line-switch handlers. Each time the screen resumes, ShowCreatedMarkings
 * redraws in gray the markings already created from DrawingOverviewModel.Current.CurrentPoints.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;
using AppLibrary;
using AppLibrary.Localization;
using AppLibrary.Model;
using AppLibrary.NewDesign;
using AppLibrary.ViewModels.NewDesign;
using ixdaNix.Widgets;
using Newtonsoft.Json;
using SharedModel;
using Result = Android.App.Result;

namespace ixdaNix.Activities.Drawings
{
    /// <summary>
    /// Shows a drawing sheet and places a marking on it. With "forViewing" the drawing is only
    /// shown, with "disableEdit" its stored marking too. While creating from a drawing, each
    /// marking starts a new task, documentation or scheme response on the sheet and the markings
    /// made so far stay shown; otherwise the marking is saved for the item being placed and Ok is
    /// returned.
    /// </summary>
    [Activity(Label = "DrawingActivity", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
    public class DrawingActivity : BaseActivity
    {
        private CustomPhotoView _photoView;
        private LinearLayout _buttonContainer;
        private Button _btnUndo;
        private Switch _switchDrawLines;
        private Drawing _drawing;
        /// <summary>
        /// False when either the forViewing or the disableEdit extra is set; it hides the buttons,
        /// stops marker placement and suppresses the save menu.
        /// </summary>
        private bool _editable;
        /// <summary>
        /// Read once from DrawingOverviewModel in OnCreate; Save, ShowCreatedMarkings and
        /// OnBackPressed all branch on this copy.
        /// </summary>
        private bool _createFromDrawing;
        /// <summary>
        /// Set by the first creating Save, so that going back ends the creation run even when no
        /// points were recorded in the model.
        /// </summary>
        private bool _created;

        protected override async void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            _createFromDrawing = DrawingOverviewModel.Current.CreateFromDrawing;
            // Either extra turns editing off; for example, forViewing true with disableEdit false
            // still gives false.
            _editable = !Intent.GetBooleanExtra("forViewing", false) && !Intent.GetBooleanExtra("disableEdit", false);
            // While creating from a drawing the sheet in use is kept in the overview model.
            _drawing = _createFromDrawing ? DrawingOverviewModel.Current.CurrentDrawing ?? LocationModel.Current.Drawing
                : LocationModel.Current.Drawing ?? DrawingOverviewModel.Current.CurrentDrawing;

            // When no drawing is found, the title falls back to the location's text; the null
            // drawing is handled just below.
            SetContentView(Resource.Layout.ActivityMarkOnDrawing, _drawing?.Name ?? LocationModel.Current.TextMarkOnDrawing);
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);

            _photoView = FindViewById<CustomPhotoView>(Resource.Id.imageView);
            _buttonContainer = FindViewById<LinearLayout>(Resource.Id.buttonContainer);
            _btnUndo = FindViewById<Button>(Resource.Id.btnUndo);
            _switchDrawLines = FindViewById<Switch>(Resource.Id.switchDrawLines);
            _buttonContainer.Visibility = _editable ? ViewStates.Visible : ViewStates.Gone;
            _photoView.CanPlaceMarkers = _editable;

            // The alert closes the screen, and the return keeps the rest of OnCreate from using
            // the null drawing.
            if (_drawing == null)
            {
                ShowAlert(TextManager.Current.Get("App.ChooseDrawing", "NoDrawing"), Finish);
                return;
            }

            StartSpinner();
            // The image is fetched only when it is missing or empty, and the bytes are kept on the
            // drawing object, so a later open of the same object skips the fetch.
            if (_drawing.Image == null || _drawing.Image.Length == 0)
            {
                var result = await Helper.Current.GetDrawingData(_drawing, false);
                if (result.Success)
                {
                    _drawing.Image = result.Data as byte[];
                }
            }
            StopSpinner();

            // If the fetch failed or its data was not a byte array, Image is still null here and
            // the screen closes after the alert.
            if (_drawing.Image == null)
            {
                ShowAlert(TextManager.Current.Get("App.ChooseDrawing", "NoDrawing"), Finish);
                return;
            }

            _photoView.SetImageBitmap(BitmapFactory.DecodeByteArray(_drawing.Image, 0, _drawing.Image.Length));
            // JpegSize is only set when the drawing reports a positive width; otherwise the view
            // keeps its own default.
            if (_drawing.JpgWidth > 0)
            {
                _photoView.JpegSize = new Android.Graphics.Point(_drawing.JpgWidth, _drawing.JpgHeight);
            }

            // The stored marking is shown when the drawing is not only viewed and the marking
            // belongs to this sheet.
            var marked = !Intent.GetBooleanExtra("forViewing", false) && !_createFromDrawing && LocationModel.Current.HasMarking ? LocationModel.Current.MarkedDrawing : null;
            // A stored marking that belongs to another drawing is ignored, so that sheet opens
            // without a current marking.
            if (marked != null && marked.DrawingUId == _drawing.UId)
            {
                _photoView.CurrentCoordinates = marked.Points;
                // The switch and the view are both set from the marking, so the toggle matches the
                // lines being drawn.
                _photoView.DrawLines = _switchDrawLines.Checked = marked.WithLines;
            }
            // Also run from OnResume, because OnCreate awaits the image fetch and OnResume can run
            // first; ShowCreatedMarkings does nothing until Image is set.
            ShowCreatedMarkings();
        }

        protected override void OnResume()
        {
            base.OnResume();
            // Handlers are attached here and removed in OnPause, so each one is attached exactly
            // once while the screen is visible.
            _btnUndo.Click += BtnUndo_Click;
            _switchDrawLines.CheckedChange += SwitchDrawLines_CheckedChange;
            // Rerun after returning from a creation screen, so markings created there appear gray
            // on the sheet.
            ShowCreatedMarkings();
        }

        protected override void OnPause()
        {
            base.OnPause();
            _btnUndo.Click -= BtnUndo_Click;
            _switchDrawLines.CheckedChange -= SwitchDrawLines_CheckedChange;
        }

        /// <summary>
        /// While creating from a drawing, the markings made on this sheet so far are shown and a
        /// new one starts empty.
        /// </summary>
        private void ShowCreatedMarkings()
        {
            if (_createFromDrawing && _drawing?.Image != null)
            {
                // Each earlier marking gets a new copy of its point list and a gray colour, so
                // later changes in the view do not alter the lists kept in the model.
                _photoView.Coordinates = DrawingOverviewModel.Current.CurrentPoints
                    .Select(x => new MarkingData(x) { Points = new List<System.Drawing.Point>(x.Points), Color = System.Drawing.Color.Gray }).ToList();
                // The current marking starts empty, so each Create needs new points; the Save
                // check rejects an untouched sheet.
                _photoView.CurrentCoordinates = new List<System.Drawing.Point>();
            }
        }

        private void BtnUndo_Click(object sender, EventArgs e)
        {
            _photoView.Undo();
        }

        private void SwitchDrawLines_CheckedChange(object sender, CompoundButton.CheckedChangeEventArgs e)
        {
            _photoView.DrawLines = e.IsChecked;
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            // Without editing no menu is inflated; the same item reads Create or Save depending on
            // the mode.
            if (_editable)
            {
                MenuInflater.Inflate(Resource.Menu.toolbar_save, menu);
                menu.FindItem(Resource.Id.menu_save).SetTitle(_createFromDrawing ? GeneralTexts.TextCreate : GeneralTexts.TextSave);
            }
            return true;
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                // The toolbar's Home goes through OnBackPressed, so it follows the same rules for
                // ending the creation run.
                case Android.Resource.Id.Home:
                    OnBackPressed();
                    return true;
                case Resource.Id.menu_save:
                    Save();
                    return true;
            }
            return base.OnOptionsItemSelected(item);
        }

        private async void Save()
        {
            List<System.Drawing.Point> points = _photoView.CurrentCoordinates;
            // An empty marking is refused with the mandatory-drawing text, and nothing is saved or
            // started.
            if (points.Count == 0)
            {
                ShowAlert(LocationModel.Current.TextMandatoryDrawing);
                return;
            }

            // Outside creation, the marking is saved on LocationModel for the item being placed,
            // and the caller gets Ok.
            if (!_createFromDrawing)
            {
                LocationModel.Current.SaveMarking(_drawing, points, _photoView.DrawLines);
                SetResult(Result.Ok);
                Finish();
                return;
            }

            StartSpinner();
            _created = true;
            // Keeping this sheet as CurrentDrawing makes the next open while creating prefer it,
            // since OnCreate checks CurrentDrawing first in that mode.
            DrawingOverviewModel.Current.CurrentDrawing = _drawing;
            switch (DrawingOverviewModel.Current.MultipleMode)
            {
                case DrawingOverviewModel.CreateMultipleMode.Task:
                    // Task mode saves the points through the creation model before the task screen
                    // opens.
                    await new DrawingOverviewCreationModel().SaveMarking(points, _drawing.UId, _photoView.DrawLines);
                    StopSpinner();
                    StartNewActivity(typeof(CreateTaskActivity), null, false, false);
                    break;
                case DrawingOverviewModel.CreateMultipleMode.Documentation:
                    // Documentation mode starts a new documentation and sets placement up for it
                    // before the marking is saved.
                    DocumentationModel.Current.TypeMode = DocumentationType.Documentation;
                    DocumentationModel.Current.Create();
                    await LocationModel.Current.Setup(PlacementMode.Documentation);
                    // The marking of the previous documentation on the sheet is kept; this one gets its own.
                    LocationModel.Current.MarkingId = -1;
                    LocationModel.Current.SaveMarking(_drawing, points, _photoView.DrawLines);
                    StopSpinner();
                    StartNewActivity(typeof(CreateDocumentationActivity), null, false, false);
                    break;
                default:
                    // Scheme mode saves nothing here; the marking travels as a JSON string in the
                    // "marking" extra to the scheme screen.
                    var marking = new MarkedDrawing { DrawingUId = _drawing.UId, TypeId = (int)PlacementMode.Scheme, Coordinates = MarkedDrawing.PointsToCoords(points), WithLines = _photoView.DrawLines };
                    var bundle = new Bundle();
                    bundle.PutString("marking", JsonConvert.SerializeObject(marking));
                    StopSpinner();
                    StartNewActivity(typeof(SchemeFromDrawingActivity), bundle, false, false);
                    break;
            }
        }

        public override void OnBackPressed()
        {
            // Leaving the sheet after creating from it ends that run.
            if (_createFromDrawing && (_created || DrawingOverviewModel.Current.CurrentPoints.Count > 0))
                DrawingOverviewModel.Current.CreateFromDrawing = false;
            // The result is always Canceled on back, even after markings were created from this
            // sheet.
            SetResult(Result.Canceled);
            Finish();
        }
    }
}
