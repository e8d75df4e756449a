/*
 * Lists the ongoing scheme responses held by SchemeModel.Current and lets each one be reopened for
 * editing, uploaded, or deleted. On every resume it reloads the headers, then ShowHeadersInList
 * either binds SchemeModel.Current.CurrentResponses to the adapter or shows the empty-state text,
 * and UpdateBadge refreshes the host activity's ongoing badge. Adapter click events are attached
 * in OnResume and detached in OnPause. Opening or uploading a response goes through
 * QuestionResponseViewModel.Current: SetExistingResponseId, then Begin, then either SaveOnline or
 * location setup before CreateEditSchemeActivity starts. After an upload or a delete, the headers
 * are reloaded and the list and badge are redrawn.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Android.OS;
using Android.Support.V4.App;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using AppLibrary.Localization;
using AppLibrary.NewDesign;
using ixdaNix.Activities;

namespace ixdaNix.Fragments.Schemes
{
    public class OngoingSchemeResponseFragment : Fragment
    {
        private SchemeOngoingAdapter _adapter;
        private RecyclerView _recyclerView;
        private ProgressBar _topLoader;
        private TextView _tTxtNoSchemes;

        private bool _hasLoaded;
        private bool _loading;

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.Schemes_OngoingSchemeView, container, false);

            _recyclerView = view.FindViewById<RecyclerView>(Resource.Id.recyclerView);
            _topLoader = view.FindViewById<ProgressBar>(Resource.Id.topLoader);
            _tTxtNoSchemes = view.FindViewById<TextView>(Resource.Id.tTxtNoSchemes);
            _tTxtNoSchemes.Text = SchemeModel.Current.TextNoOngoingResponses;
            _recyclerView.SetLayoutManager(new LinearLayoutManager(Activity));
            // The adapter starts with an empty list, and real data arrives only through SetData in
            // ShowHeadersInList once the headers have loaded.
            _adapter = new SchemeOngoingAdapter(Activity, new System.Collections.Generic.List<HeaderItem>());
            _recyclerView.SetAdapter(_adapter);
            // The empty-state text stays hidden until a load finds no responses, so it does not
            // flash while loading.
            _tTxtNoSchemes.Visibility = ViewStates.Gone;
            return view;
        }

        /// <summary>
        /// LoadSchemeResponses calls this after the headers are loaded, so CurrentResponses is up
        /// to date when the list is rebuilt.
        /// </summary>
        public void LoadItems()
        {
            _tTxtNoSchemes.Visibility = ViewStates.Gone;
            UpdateBadge();
            ShowHeadersInList();
        }

        public override void OnResume()
        {
            base.OnResume();
            LoadResponses();
            // The handlers are added on every resume and removed on every pause, so each click
            // raises a handler only once, however many times the fragment resumes.
            _adapter.OnItemClick += OnItemClick;
            _adapter.OnContinueUploadClick += OnContinueUploadClick;
            _adapter.OnDeleteClick += OnDeleteClick;
            _hasLoaded = true;
        }

        public override void OnPause()
        {
            base.OnPause();
            _adapter.OnItemClick -= OnItemClick;
            _adapter.OnContinueUploadClick -= OnContinueUploadClick;
            _adapter.OnDeleteClick -= OnDeleteClick;
        }

        private async void LoadResponses()
        {
            await LoadSchemeResponses(true);
        }

        public async Task LoadSchemeResponses(bool loadHeaders = false)
        {
            // The headers must finish loading before LoadItems reads CurrentResponses; otherwise
            // the list would show the old data.
            await SchemeModel.Current.LoadHeaders();
            LoadItems();
        }

        private void ShowHeadersInList()
        {
            System.Collections.Generic.List<HeaderItem> data = SchemeModel.Current.CurrentResponses;
            try
            {
                // A null list and an empty list both take the else branch and show the empty-state
                // text.
                if (data?.Count > 0)
                {
                    // The scroll state is captured before SetData replaces the items and restored
                    // afterwards, so a refresh keeps the user's place in the list.
                    var bundle = _recyclerView.GetLayoutManager().OnSaveInstanceState();
                    // If the fragment has no Activity, neither branch runs and the views are left
                    // as they are.
                    Activity?.RunOnUiThread(() =>
                    {
                        if (_adapter != null)
                            _adapter.SetData(data);
                        if (_recyclerView != null)
                        {
                            _recyclerView.GetLayoutManager().OnRestoreInstanceState(bundle);
                            _recyclerView.Visibility = ViewStates.Visible;
                            _topLoader.Visibility = ViewStates.Gone;
                        }
                    });
                }
                else
                {
                    Activity?.RunOnUiThread(() =>
                    {
                        if (_recyclerView != null)
                        {
                            _recyclerView.Visibility = ViewStates.Gone;
                            _topLoader.Visibility = ViewStates.Gone;
                            _tTxtNoSchemes.Visibility = ViewStates.Visible;
                        }
                    });
                }
            }
            catch (Exception) { }
        }

        private async void OnItemClick(object sender, int headerId)
        {
            (Activity as BaseActivity).StartSpinner();
            HeaderItem header = SchemeModel.Current.CurrentResponses.FirstOrDefault(x => x.Id == headerId);
            // The response is selected, then started, then location is set up for scheme
            // placement, and only after that is the editor activity opened.
            await QuestionResponseViewModel.Current.SetExistingResponseId(header.Id, header.SchemeId);
            await QuestionResponseViewModel.Current.Begin();
            await LocationModel.Current.Setup(PlacementMode.Scheme);
            (Activity as BaseActivity).StopSpinner();
            (Activity as BaseActivity).StartNewActivity(typeof(CreateEditSchemeActivity), null, false, false); ;
        }

        private async void OnContinueUploadClick(object sender, int headerId)
        {
            HeaderItem header = SchemeModel.Current.CurrentResponses.FirstOrDefault(x => x.Id == headerId);
            // Responses marked HasForUpload are uploaded here instead of being opened in the
            // editor.
            if (header.HasForUpload)
            {
                (Activity as BaseActivity).StartSpinner();
                // The handler is attached only for the duration of SaveOnline, so upload progress
                // is shown in the host's progress display; it is removed straight after.
                QuestionResponseViewModel.Current.OnUploadState += OnUploadState;
                await QuestionResponseViewModel.Current.SetExistingResponseId(headerId, header.SchemeId);
                await QuestionResponseViewModel.Current.Begin();
                await QuestionResponseViewModel.Current.SaveOnline(true);
                QuestionResponseViewModel.Current.OnUploadState -= OnUploadState;
                // The headers are reloaded after the upload so the list and badge reflect the
                // changed state.
                await SchemeModel.Current.LoadHeaders();
                ShowHeadersInList();
                UpdateBadge();
                (Activity as BaseActivity).StopSpinner();
            }
            else
            {
                (Activity as BaseActivity).StartSpinner();
                await QuestionResponseViewModel.Current.SetExistingResponseId(headerId, header.SchemeId);
                await QuestionResponseViewModel.Current.Begin();
                await LocationModel.Current.Setup(PlacementMode.Scheme);
                (Activity as BaseActivity).StopSpinner();
                (Activity as BaseActivity).StartNewActivity(typeof(CreateEditSchemeActivity), null, false, false);
            }
        }

        private void OnDeleteClick(object sender, int headerId)
        {
            (Activity as BaseActivity).ShowConfirm(GeneralTexts.TextInfo, QuestionResponseViewModel.Current.TextSureToDeleteResponse, GeneralTexts.TextDelete, GeneralTexts.TextCancel, async (dialogSender, args) => {
                await Delete(headerId);
            }, null, false);
        }

        private async Task Delete(int headerId)
        {
            (Activity as BaseActivity).StartSpinner();
            // After deleting, the header list is reloaded and both the list and the badge are
            // redrawn.
            await QuestionResponseViewModel.Current.DeleteHeader(true, headerId);
            await SchemeModel.Current.LoadHeaders();
            ShowHeadersInList();
            UpdateBadge();
            (Activity as BaseActivity).StopSpinner();
        }

        private void OnUploadState(UploadMessage obj)
        {
            (Activity as BaseActivity).SetProgress(obj.Progress, obj.Title, obj.Message);
        }

        /// <summary>
        /// This does nothing unless the host is a SchemeOverviewActivity.
        /// </summary>
        private void UpdateBadge()
        {
            (Activity as SchemeOverviewActivity)?.UpdateOngoingBadge();
        }
    }
}
