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
    /// Lists the user's own ("showOnlyMine") or all responses of the selected function, or of one
    /// scheme ("schemeId", "fromLongPress"), a page at a time. A tap offers to open the response or
    /// its report; the mail menu first turns on selection and then mails the reports of the checked
    /// ones.
    /// </summary>
    [Activity(Label = "SchemeResponseListActivity")]
    public class SchemeResponseListActivity : ReportListActivity
    {
        private SchemeHeaderListModel _model;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.ActivityDocumentationList, SchemeModel.Current.TextResponses);
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);

            _model = new SchemeHeaderListModel(Intent.GetIntExtra("schemeId", 0), Intent.GetBooleanExtra("showOnlyMine", true), Intent.GetBooleanExtra("fromLongPress", false));
            SetUp(SchemeHeaderListModel.TextNoRegistrations, Resource.Menu.toolbar_schemeresponselist, SendMailModel.ReportType.Scheme);
        }

        protected override List<ShowResponseItem> Items => _model.Items;
        protected override bool IsLoaded => _model.IsLoaded;
        protected override int ReloadAtIndex => _model.ReloadAtIndex;
        protected override System.Threading.Tasks.Task Load() => _model.Load();

        protected override void Adapter_OnItemClick(object sender, int id)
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
                OpenReport(this, result, "scheme_" + id);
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
                await QuestionResponseViewModel.Current.Begin();
                await LocationModel.Current.Setup(PlacementMode.Scheme);
                StartNewActivity(typeof(CreateEditSchemeActivity), null, false, false);
            }
            else
            {
                ShowAlert(GeneralTexts.TextError, GeneralTexts.TextAlertCouldNotOpenDocument);
            }
        }

        /// <summary>
        /// The loaded responses are handed to the drawing overview, which shows them on the chosen
        /// drawing.
        /// </summary>
        protected override async void ShowOnDrawing()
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
