using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Support.V4.Content;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using AppLibrary;
using AppLibrary.Model;
using AppLibrary.NewDesign;
using AppLibrary.ViewModels;
using AppLibrary.ViewModels.NewArchitecture.Task;
using Newtonsoft.Json;
using Result = AppLibrary.Model.Result;

namespace ixdaNix.Activities
{
    /// <summary>
    /// Lists the user's own ("showOnlyMine") or all responses of the selected function, or of one
    /// scheme ("schemeId", "fromLongPress"), a page at a time. A tap offers to open the response or
    /// its report; the mail menu first turns on selection and then mails the reports of the checked
    /// ones.
    /// </summary>
    [Activity(Label = "SchemeResponseListActivity")]
    public class SchemeResponseListActivity : BaseActivity
    {
        private SchemeHeaderListModel _model;
        private RecyclerView _recyclerView;
        private SelectableAdapter _adapter;
        private ScrollListener _scrollListener;
        private TextView _txtNoRegistrations;
        private ProgressBar _topLoader, _loader;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.ActivityDocumentationList, SchemeModel.Current.TextResponses);
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);

            _model = new SchemeHeaderListModel(Intent.GetIntExtra("schemeId", 0), Intent.GetBooleanExtra("showOnlyMine", true), Intent.GetBooleanExtra("fromLongPress", false));
            _txtNoRegistrations = FindViewById<TextView>(Resource.Id.txtNoRegistrations);
            _recyclerView = FindViewById<RecyclerView>(Resource.Id.recyclerView);
            _topLoader = FindViewById<ProgressBar>(Resource.Id.topLoader);
            _loader = FindViewById<ProgressBar>(Resource.Id.loader);
            _txtNoRegistrations.Text = SchemeHeaderListModel.TextNoRegistrations;
            _txtNoRegistrations.Visibility = _loader.Visibility = ViewStates.Gone;

            _recyclerView.SetLayoutManager(new LinearLayoutManager(this));
            _adapter = new SelectableAdapter(this, new List<SelectableAdapter.ISectionedAdapterItem>());
            _recyclerView.SetAdapter(_adapter);
            _scrollListener = new ScrollListener();
            _recyclerView.AddOnScrollListener(_scrollListener);

            LoadPage();
        }

        protected override void OnResume()
        {
            base.OnResume();
            _adapter.OnItemClick += Adapter_OnItemClick;
            _scrollListener.ScrollStateChanged += ScrollListener_ScrollStateChanged;
        }

        protected override void OnPause()
        {
            base.OnPause();
            _adapter.OnItemClick -= Adapter_OnItemClick;
            _scrollListener.ScrollStateChanged -= ScrollListener_ScrollStateChanged;
        }

        private async void LoadPage()
        {
            (_model.Items.Count == 0 ? _topLoader : _loader).Visibility = ViewStates.Visible;
            await _model.Load();
            SetData();
        }

        private void SetData()
        {
            RunOnUiThread(() =>
            {
                _topLoader.Visibility = _loader.Visibility = ViewStates.Gone;
                _txtNoRegistrations.Visibility = _model.Items.Count == 0 ? ViewStates.Visible : ViewStates.Gone;
                _adapter.SetData(_model.Items.Select(x => (SelectableAdapter.ISectionedAdapterItem)new SelectableAdapter.SelectableSectionedAdapterItem
                {
                    Id = x.Id,
                    Title = x.Title,
                    Details = x.Subtitle,
                    TextColor = Android.Graphics.Color.Black
                }).ToList());
            });
        }

        private void ScrollListener_ScrollStateChanged(int state)
        {
            var layoutManager = (LinearLayoutManager)_recyclerView.GetLayoutManager();
            if (!_model.IsLoaded && _loader.Visibility != ViewStates.Visible && layoutManager.FindLastVisibleItemPosition() >= _model.ReloadAtIndex)
            {
                LoadPage();
            }
        }

        private void Adapter_OnItemClick(object sender, int id)
        {
            ShowOptionDialog(async index =>
            {
                if (index == 0)
                {
                    OpenResponse(id);
                    return;
                }

                StartSpinner();
                Result result = await Helper.Current.DownloadSchemeReport(new List<int> { id });
                StopSpinner();
                OpenReport(result, "scheme_" + id);
            }, GeneralTexts.TextEdit, GeneralTexts.TextDownload);
        }

        /// <summary>
        /// A response from the server is loaded for editing; one that is only stored here is opened
        /// as it is.
        /// </summary>
        private async void OpenResponse(int id)
        {
            var (minHeader, header) = _model.GetSelectedHeader(id);
            if (minHeader != null && !minHeader.HasAccess)
            {
                ShowAlert(SchemeModel.Current.TextNotEditOnlineResponses);
                return;
            }

            StartSpinner();
            bool opened = minHeader != null
                ? await QuestionResponseViewModel.Current.SelectHeaderFromOnline(minHeader)
                : await QuestionResponseViewModel.Current.SelectedHeaderFromExisting(header);
            StopSpinner();

            if (opened)
            {
                StartNewActivity(typeof(CreateEditSchemeActivity), null, false, false);
            }
            else
            {
                ShowAlert(GeneralTexts.TextError, GeneralTexts.TextAlertCouldNotOpenDocument);
            }
        }

        /// <summary>
        /// Writes the downloaded PDF to the app's files and hands it to a PDF viewer.
        /// </summary>
        private void OpenReport(Result result, string name)
        {
            if (result == null || !result.Success || !(result.Data is byte[] bytes))
            {
                ShowAlert(GeneralTexts.TextError, GeneralTexts.TextAlertCouldNotOpenDocument);
                return;
            }

            var path = System.IO.Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal), name + ".pdf");
            System.IO.File.WriteAllBytes(path, bytes);
            var file = new Java.IO.File(path);
            file.SetReadable(true);

            var intent = new Intent(Intent.ActionView);
            intent.SetDataAndType(FileProvider.GetUriForFile(this, "dk.melrotia.branovik.fileprovider", file), "application/pdf");
            intent.AddFlags(ActivityFlags.GrantReadUriPermission);
            intent.AddFlags(ActivityFlags.NoHistory);
            StartActivity(intent);
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            MenuInflater.Inflate(Resource.Menu.toolbar_schemeresponselist, menu);
            menu.FindItem(Resource.Id.menu_email).SetTitle(TaskListViewModel.TextSendEmail);
            menu.FindItem(Resource.Id.menu_show_drawing).SetTitle(ProjectModel.Current.TextShowOnDrawing);
            return true;
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Android.Resource.Id.Home:
                    Finish();
                    break;
                case Resource.Id.menu_email:
                    SendMail();
                    break;
                case Resource.Id.menu_show_drawing:
                    ShowOnDrawing();
                    break;
            }
            return base.OnOptionsItemSelected(item);
        }

        private void SendMail()
        {
            if (!_adapter.InEditMode)
            {
                _adapter.SetEditMode(true);
                return;
            }

            var ids = _adapter.CheckedIds.ToList();
            _adapter.SetEditMode(false);
            if (ids.Count > 0)
            {
                ViewModelMessageController.ConstructMessage(typeof(SendMailModel))
                    .Add(SendMailModel.KEY_IDS, ids)
                    .Add(SendMailModel.KEY_REPORT, SendMailModel.ReportType.Scheme)
                    .Send();
                StartNewActivity(typeof(SendMailActivity), null, false, false);
            }
        }

        /// <summary>
        /// The loaded responses are handed to the drawing overview, which shows them on the chosen
        /// drawing.
        /// </summary>
        private async void ShowOnDrawing()
        {
            StartSpinner();
            SchemeOnDrawingModel.MinimalHeaders = _model.Headers;
            await DrawingModel.Current.LoadDrawings(true);
            StopSpinner();

            var bundle = new Bundle();
            bundle.PutBoolean("overview", true);
            bundle.PutBoolean("forScheme", true);
            bundle.PutBoolean("forDocumentation", false);
            bundle.PutString("drawingFolder", JsonConvert.SerializeObject(DrawingModel.Current.DrawingFolder));
            StartNewActivity(typeof(SelectDrawingActivity), bundle, false, false);
        }
    }
}
