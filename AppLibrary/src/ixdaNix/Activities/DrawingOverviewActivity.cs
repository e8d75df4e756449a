/*
 * Shows one drawing with one of four kinds of markings, chosen by the intent extras. Only the
 * model for that mode is created, and Load fills _markings from it before the bitmap is drawn on
 * the UI thread. A tap on markings runs Open for the chosen id, which sets up the shared view
 * models and starts the matching screen. In task mode the menu toggles approved tasks and a create
 * mode. Create mode greys out the existing markings, saves a newly placed marking and opens task
 * creation. The static HasLoaded flag decides whether OnResume loads again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Views;
using AppLibrary;
using AppLibrary.Localization;
using AppLibrary.Model;
using AppLibrary.NewDesign;
using AppLibrary.ViewModels.NewDesign;
using ixdaNix.Activities.Tasks;
using ixdaNix.Widgets;
using SharedModel;
using Result = AppLibrary.Model.Result;

namespace ixdaNix.Activities
{
    /// <summary>
    /// Shows on the chosen drawing the scheme responses ("forScheme"), the predefined checkpoints
    /// ("forPredefined"), the documentation ("forDocumentation") or else the tasks of the task list
    /// filter. Tapping a marking opens what it belongs to; several markings under the finger are
    /// offered in a list. On the task overview new tasks can be marked and created.
    /// </summary>
    [Activity(Label = "DrawingOverviewActivity", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
    public class DrawingOverviewActivity : BaseActivity
    {
        /// <summary>
        /// Cleared when the task filters change, so the task overview loads again when shown.
        /// </summary>
        public static bool HasLoaded { get; set; }

        /// <summary>
        /// The field for the active mode is the only one of the four models that is set.
        /// </summary>
        private CustomPhotoView _photoView;
        private Drawing _drawing;
        private bool _forScheme, _forPredefined, _forDocumentation;
        private bool _showApproved, _creating;

        private SchemeOnDrawingModel _schemeModel;
        private PredefinedRegistrationModel _predefinedModel;
        private DocumentationListModel _documentationModel;
        private ShowOnDrawingModel _taskModel;
        /// <summary>
        /// Markings as produced by the model; the view always receives copies of them.
        /// </summary>
        private List<MarkingData> _markings = new List<MarkingData>();

        /// <summary>
        /// Task mode is what remains when none of the three extras is set.
        /// </summary>
        private bool ForTasks => !_forScheme && !_forPredefined && !_forDocumentation;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            _forScheme = Intent.GetBooleanExtra("forScheme", false);
            _forPredefined = Intent.GetBooleanExtra("forPredefined", false);
            _forDocumentation = Intent.GetBooleanExtra("forDocumentation", false);
            _drawing = LocationModel.Current.Drawing;

            SetContentView(Resource.Layout.ActivityDrawingOverview, _drawing?.Name ?? ShowOnDrawingModel.Title);
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);
            _photoView = FindViewById<CustomPhotoView>(Resource.Id.imageView);
            // Placing markers is off until create mode turns it on.
            _photoView.CanPlaceMarkers = false;

            // Only the model of the mode is made, as the models clear shared state when collected.
            if (_forScheme)
                _schemeModel = new SchemeOnDrawingModel(_drawing);
            else if (_forPredefined)
                _predefinedModel = new PredefinedRegistrationModel(_drawing);
            else if (_forDocumentation)
                _documentationModel = new DocumentationListModel();
            else
                _taskModel = new ShowOnDrawingModel(_drawing);
            // Reset here so the first OnResume always loads.
            HasLoaded = false;
        }

        protected override void OnResume()
        {
            base.OnResume();
            _photoView.OnMarkerTouch += PhotoView_OnMarkerTouch;
            if (!HasLoaded)
            {
                Load();
            }
        }

        protected override void OnPause()
        {
            base.OnPause();
            _photoView.OnMarkerTouch -= PhotoView_OnMarkerTouch;
        }

        private async void Load()
        {
            // With no drawing the screen shows an alert and passes Finish to it, and the flag
            // stays false.
            if (_drawing == null)
            {
                ShowAlert(TextManager.Current.Get("App.ChooseDrawing", "NoDrawing"), Finish);
                return;
            }

            // Set before the first await, so a resume while loading does not start a second load.
            HasLoaded = true;
            StartSpinner();

            bool hasImage;
            if (_forScheme)
            {
                hasImage = await _schemeModel.GetDrawingData();
                await _schemeModel.InitializeForDrawing(fromStaticHeaders: true);
                _markings = _schemeModel.DataMarkings ?? new List<MarkingData>();
            }
            else if (_forPredefined)
            {
                hasImage = await _predefinedModel.GetDrawingData();
                await _predefinedModel.Load();
                // Only checkpoints with neither Done nor Deleted set are shown, each as one point
                // at its marker, truncated to whole pixels. Overdue ones are red and the rest
                // orange.
                _markings = (_predefinedModel.PredefinedCheckpoints ?? new List<PredefinedCheckpoint>())
                    .Where(x => !x.Done.HasValue && !x.Deleted.HasValue)
                    .Select(x => new MarkingData
                    {
                        Id = x.Id,
                        Letter = "",
                        Color = _predefinedModel.IsOverdue(x.Id) ? System.Drawing.Color.FromArgb(237, 28, 36) : System.Drawing.Color.FromArgb(247, 148, 20),
                        Points = new List<System.Drawing.Point> { new System.Drawing.Point((int)x.Marker.X, (int)x.Marker.Y) }
                    }).ToList();
            }
            else if (_forDocumentation)
            {
                hasImage = await _documentationModel.GetDrawingData(_drawing);
                await _documentationModel.InitializeForDrawing(_drawing.UId);
                _markings = _documentationModel.DataMarkings ?? new List<MarkingData>();
            }
            else
            {
                hasImage = await _taskModel.GetDrawingData();
                await _taskModel.Load(_showApproved);
                _markings = _taskModel.DataMarkings ?? new List<MarkingData>();
            }

            StopSpinner();
            // The bitmap and markings are set on the UI thread because the awaits above may have
            // resumed elsewhere.
            RunOnUiThread(() =>
            {
                if (!hasImage || _drawing.Image == null)
                {
                    ShowAlert(TextManager.Current.Get("App.ChooseDrawing", "NoDrawing"));
                    return;
                }

                _photoView.SetImageBitmap(BitmapFactory.DecodeByteArray(_drawing.Image, 0, _drawing.Image.Length));
                // JpegSize is only set when the drawing reports a width above 0.
                if (_drawing.JpgWidth > 0)
                {
                    _photoView.JpegSize = new Android.Graphics.Point(_drawing.JpgWidth, _drawing.JpgHeight);
                }
                ShowMarkings();
            });
        }

        private void ShowMarkings()
        {
            // Each marking gets a new MarkingData with its own copy of the point list, so changes
            // in the view do not reach _markings.
            _photoView.Coordinates = _markings.Select(x => new MarkingData(x) { Points = new List<System.Drawing.Point>(x.Points) }).ToList();
            _photoView.CurrentCoordinates = new List<System.Drawing.Point>();
        }

        private void PhotoView_OnMarkerTouch(List<int> ids)
        {
            // One marking under the finger opens directly; several are offered by name and the
            // picked index maps back into ids.
            if (ids.Count == 1)
            {
                Open(ids[0]);
                return;
            }

            ShowOptionDialog(index => Open(ids[index]), ids.Select(MarkingName).ToArray());
        }

        private string MarkingName(int id)
        {
            // An id not found in the model gives a null name, and in task mode an empty one.
            if (_forScheme)
                return _schemeModel.Markings.FirstOrDefault(x => x.SchemeHeader.Id == id)?.SchemeHeader.Name;
            if (_forPredefined)
                return _predefinedModel.PredefinedCheckpoints.FirstOrDefault(x => x.Id == id)?.LocationText;
            if (_forDocumentation)
                return _documentationModel.GetSelectedHeader(id)?.DocumentationName;
            var task = _taskModel.Markings.FirstOrDefault(x => x.Task?.Id == id)?.Task;
            // A task is named by its number and first text, for example "12. Door frame".
            return task == null ? "" : task.TaskNumber + ". " + task.Text1;
        }

        private async void Open(int id)
        {
            StartSpinner();
            if (_forScheme)
            {
                var marking = _schemeModel.Markings.FirstOrDefault(x => x.SchemeHeader.Id == id);
                if (marking != null)
                {
                    await QuestionResponseViewModel.Current.SelectHeaderFromOnline(marking.SchemeHeader, marking.Scheme);
                    await QuestionResponseViewModel.Current.Begin();
                    await LocationModel.Current.Setup(PlacementMode.Scheme);
                    StopSpinner();
                    StartNewActivity(typeof(CreateEditSchemeActivity), null, false, false);
                }
            }
            else if (_forPredefined)
            {
                // The checkpoint id, drawing revision and overdue state are handed over before the
                // response screen begins.
                QuestionResponseViewModel.Current.PredefinedData = (id, _predefinedModel.DrawingRevId, _predefinedModel.IsOverdue(id));
                _predefinedModel.CreateMarking(id);
                await QuestionResponseViewModel.Current.Begin(0);
                // Cleared so this screen reloads when the scheme screen returns.
                HasLoaded = false;
                StopSpinner();
                StartNewActivity(typeof(CreateEditSchemeActivity), null, false, false);
            }
            else if (_forDocumentation)
            {
                _documentationModel.SetSelectedHeader(id);
                Result result = await DocumentationHelper.Current.DownloadDocumentationReport(new List<int> { id });
                StopSpinner();
                ReportListActivity.OpenReport(this, result, "documentation_" + id);
            }
            else if (id != 0 && await TaskViewModel.Current.Init(id))
            {
                StopSpinner();
                StartNewActivity(typeof(TaskViewActivity), null, false, false);
            }
            // Also stops the spinner on paths that start no screen, such as a scheme marking that
            // was not found.
            StopSpinner();
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            // Only task mode has a menu. The filter and approved items are hidden while creating,
            // and the create item only shows for Assignment menu items.
            if (ForTasks)
            {
                MenuInflater.Inflate(Resource.Menu.toolbar_drawingoverview, menu);
                menu.FindItem(Resource.Id.menu_filter).SetTitle(AppLibrary.ViewModels.NewArchitecture.Task.FilterViewModel.TextFiltering);
                menu.FindItem(Resource.Id.menu_filter).SetVisible(!_creating);
                menu.FindItem(Resource.Id.menu_show_approved).SetTitle(ShowOnDrawingModel.TextShowApproved);
                menu.FindItem(Resource.Id.menu_show_approved).SetChecked(_showApproved);
                menu.FindItem(Resource.Id.menu_show_approved).SetVisible(!_creating);
                menu.FindItem(Resource.Id.menu_create).SetTitle(_creating ? GeneralTexts.TextSave : GeneralTexts.TextCreate);
                menu.FindItem(Resource.Id.menu_create).SetVisible(MenuItemModel.Current.SelectedMenuItem?.Type == MenuItemType.Assignment);
            }
            return true;
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Android.Resource.Id.Home:
                    // In create mode the up button leaves that mode instead of closing the screen.
                    if (_creating)
                    {
                        SetCreating(false);
                        return true;
                    }
                    Finish();
                    break;
                case Resource.Id.menu_filter:
                    StartNewActivity(typeof(FiltersOverviewActivity));
                    break;
                case Resource.Id.menu_show_approved:
                    // Toggling approved tasks redraws the menu's check mark and loads again with
                    // the new setting.
                    _showApproved = !_showApproved;
                    InvalidateOptionsMenu();
                    Load();
                    break;
                case Resource.Id.menu_create:
                    Create();
                    break;
            }
            return base.OnOptionsItemSelected(item);
        }

        /// <summary>
        /// Switches between placing a new marking and viewing the model's markings, then redraws
        /// the menu so its items match the mode.
        /// </summary>
        private void SetCreating(bool creating)
        {
            _creating = creating;
            _photoView.CanPlaceMarkers = creating;
            if (creating)
            {
                // The existing markings are shown in grey while a new one is placed.
                var creationModel = new DrawingOverviewCreationModel();
                // The creation model turns the existing markings into its own DataMarkings, which
                // are shown instead of the originals.
                creationModel.AddOverviewMarkings(_markings);
                _photoView.Coordinates = creationModel.DataMarkings.Select(x => new MarkingData(x) { Points = new List<System.Drawing.Point>(x.Points) }).ToList();
                _photoView.CurrentCoordinates = new List<System.Drawing.Point>();
            }
            else
            {
                ShowMarkings();
            }
            InvalidateOptionsMenu();
        }

        /// <summary>
        /// The first tap enters create mode; the second saves the placed points.
        /// </summary>
        private async void Create()
        {
            if (!_creating)
            {
                SetCreating(true);
                return;
            }

            var points = _photoView.CurrentCoordinates;
            // Saving needs at least one placed point.
            if (points.Count == 0)
            {
                ShowAlert(LocationModel.Current.TextMandatoryDrawing);
                return;
            }

            StartSpinner();
            // The marking is saved with the drawing's UId and the view's line mode before the task
            // screen opens.
            await new DrawingOverviewCreationModel().SaveMarking(points, _drawing.UId, _photoView.DrawLines);
            StopSpinner();
            SetCreating(false);
            // Cleared so the overview reloads when the user returns from task creation.
            HasLoaded = false;
            StartNewActivity(typeof(CreateTaskActivity), null, false, false);
        }
    }
}
