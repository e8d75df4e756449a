/*
 * Builds a two-section expandable list for creating a documentation entry: a location section and
 * a documentation section. It then saves the entry locally or to a server and closes. All entry
 * state lives in the shared singletons LocationModel.Current, DocumentationModel.Current and
 * DrawingOverviewModel.Current, which this screen reads, fills through the adapter and cleans up
 * on exit. Saving runs as a fixed chain: BtnSave_Click makes sure an enterprise is set,
 * OpenSaveOptions picks an ExitMode, and SaveAndExit stores, cleans and finishes. Results from
 * child screens arrive in OnActivityResult and are routed into the adapter's location and
 * documentation views.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using AppLibrary.NewDesign;
using ixdaNix.Adapters;
using ixdaNix.Adapters.ViewModels;
using XamDroid.ExpandableRecyclerView;
using static AppLibrary.NewDesign.LocationModel;

namespace ixdaNix.Activities
{
    /// <summary>
    /// Declaring orientation and screen-size changes keeps this instance alive on rotation, so Init
    /// and the async location setup are not run again.
    /// </summary>
    [Activity(ConfigurationChanges = (ConfigChanges.Orientation | ConfigChanges.ScreenSize))]
    public class CreateDocumentationActivity : BaseActivity
    {
        private ProgressBar _topLoader;
        private RecyclerView _recyclerView;
        private LinearLayout _containerBtnSave;
        private CustomViews.DefaultButton _btnSave, _btnSaveAndNew;
        private Space _spaceBtnSave;
        /// <summary>
        /// Set only by the save-and-new button and read at the end of SaveAndExit, where it selects
        /// CleanUpForNew and reopening this screen.
        /// </summary>
        private bool _forNew;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.generic_recyclerview_with_save_button, GeneralTexts.TextCreate + " " + MenuItemModel.Current.SelectedMenuItemName);
            _recyclerView = FindViewById<RecyclerView>(Resource.Id.recyclerView);
            _topLoader = FindViewById<ProgressBar>(Resource.Id.topLoader);
            _containerBtnSave = FindViewById<LinearLayout>(Resource.Id.containerBtnSave);
            _btnSave = FindViewById<CustomViews.DefaultButton>(Resource.Id.btnSave);
            _btnSaveAndNew = FindViewById<CustomViews.DefaultButton>(Resource.Id.btnSaveAndNew);
            _spaceBtnSave = FindViewById<Space>(Resource.Id.spaceBtnSave);
            _recyclerView.SetLayoutManager(new LinearLayoutManager(this));
            // A cache size of 0 keeps no detached child views aside, so scrolled-away items are
            // rebound from the recycled pool when they come back.
            _recyclerView.SetItemViewCacheSize(0);
            _btnSave.Text = GeneralTexts.TextSave;
            _btnSaveAndNew.Text = GeneralTexts.TextSaveAndNew;
            // The save-and-new button is hidden for entries created from a drawing; SaveAndExit
            // already takes the CleanUpForNew path in that case.
            _btnSaveAndNew.Visibility = AppLibrary.DrawingOverviewModel.Current.CreateFromDrawing ? ViewStates.Gone : ViewStates.Visible;
            _btnSaveAndNew.SmallFont();
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);

            // Init is async void, so it can return to this point at its first await;
            // ShowHideSaveButton then runs before the adapter exists, which works because it reads
            // only DocumentationModel.
            Init();
            ShowHideSaveButton();
        }

        protected override void OnResume()
        {
            base.OnResume();
            (_recyclerView.GetAdapter() as CreateDocumentationAdapter)?.ReloadLocationView();
            // Handlers are attached here and detached in OnPause, so each resume adds exactly one
            // subscription and taps do nothing while paused.
            _btnSave.Click += BtnSave_Click;
            _btnSaveAndNew.Click += BtnSaveAndNew_Click;
        }

        protected override void OnPause()
        {
            base.OnPause();
            _btnSave.Click -= BtnSave_Click;
            _btnSaveAndNew.Click -= BtnSaveAndNew_Click;
        }

        private async void Init()
        {
            _topLoader.Visibility = ViewStates.Visible;
            _recyclerView.Visibility = ViewStates.Gone;
            // Must finish before the parents are built, because the location title below is read
            // from LocationModel after setup.
            await LocationModel.Current.Setup(PlacementMode.Documentation);

            // Each parent holds one child view model whose Type tells the adapter which view to
            // show inside that section.
            List<IParentObject> parents = new List<IParentObject>();

            AdapterParent locationParent = new AdapterParent()
            {
                Title = LocationModel.Current.TextDescribeLocation,
                IconResource = Resource.Drawable.blueIconCameraTransparantv1_kleiner_borders,
                Expanded = true
            };
            locationParent.ChildObjectList.Add(new CreateDocumentationViewModel { Type = CreateDocumentationViewModel.ViewModelType.Location });
            parents.Add(locationParent);

            AdapterParent docuParent = new AdapterParent()
            {
                Title = DocumentationModel.Current.TextAddDocumentation,
                IconResource = Resource.Drawable.blueiconpeninkleekleur,
            };
            docuParent.ChildObjectList.Add(new CreateDocumentationViewModel { Type = CreateDocumentationViewModel.ViewModelType.Documentation });
            parents.Add(docuParent);

            var adapter = new CreateDocumentationAdapter(this, parents);
            // Expanding one section collapses the other.
            adapter.AllowOnlyOneExpanded = true;
            _recyclerView.SetAdapter(adapter);
            // For an existing entry, or one started from a drawing, the section at position 2 is
            // expanded. The if/else below uses the opposite test, so for a new entry position 2 is
            // disabled instead, and the location section, built with Expanded = true, stays open.
            if (DocumentationModel.Current.IsOld || AppLibrary.DrawingOverviewModel.Current.CreateFromDrawing)
            {
                adapter.ExpandParent(2);
            }

            if (!DocumentationModel.Current.IsOld && !AppLibrary.DrawingOverviewModel.Current.CreateFromDrawing)
            {
                // Start with location active if no items present
                adapter.SetEnabled(false, 2);
            }
            else
            {
                adapter.ExpandParent(2);
            }

            _topLoader.Visibility = ViewStates.Gone;
            _recyclerView.Visibility = ViewStates.Visible;
        }

        public void ShowHideSaveButton()
        {
            // The container and the spacer are shown only once the model holds documentation, so
            // nothing can be saved while the entry is empty.
            _containerBtnSave.Visibility = _spaceBtnSave.Visibility = DocumentationModel.Current.HasDocumentation ? ViewStates.Visible : ViewStates.Gone;
        }

        private void BtnSave_Click(object sender, EventArgs e)
        {
            // An enterprise must be set before any save option is offered. With exactly one
            // enterprise, index 0 is chosen without a dialog. Otherwise the list dialog passes the
            // tapped index to AddEntreprise, and with zero entries that list is empty.
            if (!DocumentationModel.Current.HasEntreprise)
            {
                // Pick an entreprise
                if (DocumentationModel.Current.EntrepriseStrings.Count() == 1)
                {
                    DocumentationModel.Current.AddEntreprise(0);
                    OpenSaveOptions();
                    return;
                }

                var builder = new AlertDialog.Builder(this);
                builder.SetTitle(DocumentationModel.Current.TextChooseEntreprise);
                var itemAdapter = new ArrayAdapter(this, Android.Resource.Layout.SimpleListItem1, DocumentationModel.Current.EntrepriseStrings as IList);
                builder.SetAdapter(itemAdapter, delegate (object s, DialogClickEventArgs clickE)
                {
                    DocumentationModel.Current.AddEntreprise(clickE.Which);
                    OpenSaveOptions();
                });

                var alertDialog = builder.Create();
                alertDialog.Show();
                return;
            }

            OpenSaveOptions();
        }

        /// <summary>
        /// Marks the save for a follow-up entry, then runs the same enterprise and save-option
        /// chain as the plain save button.
        /// </summary>
        private void BtnSaveAndNew_Click(object sender, EventArgs e)
        {
            _forNew = true;
            BtnSave_Click(null, null);
        }

        private void OpenSaveOptions()
        {
            // Pick a save option
            if (DocumentationModel.Current.SaveOptions.Length > 2)
            {
                var builder = new AlertDialog.Builder(this);
                var itemAdapter = new ArrayAdapter(this, Android.Resource.Layout.SimpleListItem1, DocumentationModel.Current.SaveOptions as IList);
                builder.SetAdapter(itemAdapter, delegate (object s, DialogClickEventArgs clickE)
                {
                    SaveAndExit(DocumentationModel.Current.SaveOptionSelect(clickE.Which));
                });

                var alertDialog = builder.Create();
                alertDialog.Show();
                return;
            }

            SaveAndExit(DocumentationModel.Current.SaveOptionSelect(0));
        }

        /// <summary>
        /// ExitMode.None does nothing and leaves the screen open. Local saves synchronously, and
        /// any other mode uploads while forwarding progress. After storing, the models are cleaned,
        /// the result is set to Ok and the activity finishes.
        /// </summary>
        private async void SaveAndExit(ExitMode savemode)
        {
            if (savemode != ExitMode.None)
            {
                StartSpinnerWithProgress();

                if (savemode == ExitMode.Local)
                {
                    DocumentationModel.Current.SaveLocally();
                }
                else
                {
                    // Subscribed only for the length of the upload, so progress reaches this
                    // screen's spinner and the handler is dropped before cleanup.
                    DocumentationModel.Current.OnUploadState += OnUploadState;
                    await DocumentationModel.Current.SaveOnServer();
                    DocumentationModel.Current.OnUploadState -= OnUploadState;
                }

                // Entries from a drawing, or a save-and-new, use CleanUpForNew, which is awaited;
                // a plain save uses the synchronous CleanUp.
                if (AppLibrary.DrawingOverviewModel.Current.CreateFromDrawing || _forNew)
                {
                    await DocumentationModel.Current.CleanUpForNew();
                }
                else
                {
                    DocumentationModel.Current.CleanUp();
                }

                StopSpinner();
                SetResult(Result.Ok);
                Finish();

                // Finish does not stop this method. For save-and-new, a fresh documentation entry
                // is created in the model and this same activity is started again, giving the user
                // an empty form.
                if (_forNew)
                {
                    DocumentationModel.Current.TypeMode = DocumentationType.Documentation;
                    DocumentationModel.Current.Create();
                    StartNewActivity(typeof(CreateDocumentationActivity), null, false, false);
                }
            }
        }

        /// <summary>
        /// Forwards each upload step's progress, title and message to the spinner started in
        /// SaveAndExit.
        /// </summary>
        void OnUploadState(UploadMessage obj)
        {
            SetProgress(obj.Progress, title: obj.Title, message: obj.Message);
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            return true;
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Android.Resource.Id.Home:
                    OnBackPressed();
                    break;
            }

            return base.OnOptionsItemSelected(item);
        }

        /// <summary>
        /// There are three exit paths. A new entry with content asks for confirmation, and Yes runs
        /// Close, which deletes it. An existing entry offers go back, which cleans up without
        /// deleting, or delete, which runs Close. An empty entry closes without asking.
        /// </summary>
        public override void OnBackPressed()
        {
            var model = DocumentationModel.Current;

            if (model.HasDocumentation && !model.IsOld)
            {
                // If user has done work --> confirm exit
                ShowConfirm(model.TextAlertInfo, model.TextAlertAbort, GeneralTexts.TextYes, GeneralTexts.TextNo,
                    new EventHandler<DialogClickEventArgs>((a, b) => Close()), null, true);
            }
            else if (model.IsOld)
            {
                // The positive button clears both models and finishes without calling Delete and
                // without setting a result.
                ShowConfirm(model.TextAlertInfo, model.TextAlertAbort, model.TextGoBack, model.TextDelete, delegate (object a, DialogClickEventArgs b)
                {
                    LocationModel.Current.CleanUp();
                    DocumentationModel.Current.CleanUp();
                    Finish();
                },
                     new EventHandler<DialogClickEventArgs>((sender, args) => Close()),
                    false);
            }
            else
            {
                // No changes - exit with no warning.
                Close();
            }
        }

        /// <summary>
        /// Discards the current entry through DocumentationModel.Delete, clears the location and
        /// reports Canceled to the caller.
        /// </summary>
        private void Close()
        {
            DocumentationModel.Current.Delete();
            LocationModel.Current.CleanUp();
            SetResult(Result.Canceled);
            Finish();
        }

        /// <summary>
        /// Only Ok results are handled. Every one is passed to the documentation view, and a
        /// barcode result additionally fills the location text from its "data" extra. A drawing or
        /// map result advances the location step as if its continue button had been tapped.
        /// </summary>
        protected override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
            //on result from image or doc
            if (resultCode == Result.Ok)
            {
                ((CreateDocumentationAdapter)_recyclerView.GetAdapter())?.mDocumentationView?.OnResult(requestCode, resultCode, data);

                // The barcode request returns text in the "data" extra, which is shown in the location
                // view.
                if (requestCode == ixdaNix.CustomViews.SetLocation.REQUEST_BARCODE)
                {
                    ((CreateDocumentationAdapter)_recyclerView.GetAdapter())?.mLocationView.SetText(data.GetStringExtra("data"));
                }

                if (requestCode == CustomViews.SetLocation.REQUEST_DRAWING || requestCode == CustomViews.SetLocation.REQUEST_MAP)
                {
                    ((CreateDocumentationAdapter)_recyclerView.GetAdapter())?.LocationView_ContinueClick(null, null);
                }
            }
        }
    }
}
