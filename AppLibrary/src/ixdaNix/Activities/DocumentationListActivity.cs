using System.Collections.Generic;
using Android.App;
using Android.OS;
using AppLibrary;
using AppLibrary.NewDesign;
using Newtonsoft.Json;
using Result = AppLibrary.Model.Result;

namespace ixdaNix.Activities
{
    /// <summary>
    /// Lists the user's own ("showOnlyMine") or all documentation of the selected function, a page
    /// at a time. A tap opens the report of one documentation; the mail menu first turns on
    /// selection and then mails the report of the checked ones.
    /// </summary>
    [Activity(Label = "DocumentationListActivity")]
    public class DocumentationListActivity : ReportListActivity
    {
        private DocumentationListModel _model;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.ActivityDocumentationList, DocumentationListModel.TextTitle);
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);

            _model = new DocumentationListModel(Intent.GetBooleanExtra("showOnlyMine", true));
            SetUp(DocumentationListModel.TextNoDocumentation, Resource.Menu.toolbar_responselist, SendMailModel.ReportType.Documentation);
        }

        protected override List<ShowResponseItem> Items => _model.Items;
        protected override bool IsLoaded => _model.IsLoaded;
        protected override int ReloadAtIndex => _model.ReloadAtIndex;
        protected override System.Threading.Tasks.Task Load() => _model.Load();

        protected override async void Adapter_OnItemClick(object sender, int id)
        {
            _model.SetSelectedHeader(id);
            StartSpinner();
            Result result = await DocumentationHelper.Current.DownloadDocumentationReport(new List<int> { id });
            StopSpinner();
            OpenReport(this, result, "documentation_" + id);
        }

        /// <summary>
        /// The loaded documentation is handed to the drawing overview, which shows it on the
        /// chosen drawing.
        /// </summary>
        protected override async void ShowOnDrawing()
        {
            StartSpinner();
            if (!_model.IsLoaded)
            {
                await _model.Load(true);
                SetData();
            }
            DocumentationListModel.DocumentationHeaders = _model.Headers;
            await DrawingModel.Current.LoadDrawings(true);
            StopSpinner();

            var bundle = new Bundle();
            bundle.PutBoolean("overview", true);
            bundle.PutBoolean("forScheme", false);
            bundle.PutBoolean("forDocumentation", true);
            bundle.PutString("drawingFolder", JsonConvert.SerializeObject(DrawingModel.Current.DrawingFolder));
            StartNewActivity(typeof(SelectDrawingActivity), bundle, false, false);
        }
    }
}
