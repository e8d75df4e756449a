/*
 * Lists time registrations and opens the editor activity to create or edit one. OnResume
 * subscribes to item clicks and reloads through the view model, which fills the adapter with one
 * row per registration or with a single non-clickable placeholder. Creating fetches settings for
 * the long-pressed project's master project on a background thread, then starts TimeRegActivity on
 * the UI thread with the serialized settings. Editing reuses the settings the model already
 * loaded. Tapping a row shows the model's options, which lead to edit, or to a confirmed delete
 * followed by a reload.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Android.App;
using Android.OS;
using AppLibrary;
using AppLibrary.Model;
using AppLibrary.Model.TimeRegModel;
using AppLibrary.NewDesign;
using ixdaNix.Activities;
using ixdaNix.Adapters.ViewHolders;
using Newtonsoft.Json;
using Android.Support.V7.Widget;
using Android.Widget;
using Android.Content;
using TimeRegActivity = ixdaNix.Activities.TimeRegistration.TimeRegActivity;

namespace ixdaNix
{
    using Task = System.Threading.Tasks.Task;
    [Activity(Label = "TimeRegistrationListActivity")]
    public class TimeRegistrationListActivity : BaseActivity
    {
        /// <summary>
        /// Shown while Load runs and hidden once the rows are set.
        /// </summary>
        private ProgressBar _topLoader;
        private ProgressBar _loader;
        private RecyclerView _recyclerView;
        private SelectableAdapter _adapter;
        /// <summary>
        /// Assigned in OnCreateOptionsMenu and shown or hidden by Load according to the settings
        /// mode.
        /// </summary>
        private Android.Views.IMenuItem _addButton;
        private TimeRegistrationListViewModel _model;


        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.ScreenWithRecyclerView, TimeRegistrationListViewModel.TextTitle);
            EnableBackButton();

            _recyclerView = FindViewById<RecyclerView>(Resource.Id.recyclerView);
            _topLoader = FindViewById<ProgressBar>(Resource.Id.loader_top);
            _loader = FindViewById<ProgressBar>(Resource.Id.loader);
            // Starts empty; Load fills it through SetData.
            _adapter = new SelectableAdapter(this, new List<SelectableAdapter.ISectionedAdapterItem>());
            _recyclerView.SetLayoutManager(new LinearLayoutManager(this));
            _recyclerView.SetAdapter(_adapter);

            _model = new TimeRegistrationListViewModel();
        }


        protected override void OnResume()
        {
            base.OnResume();
            // Subscribing here and unsubscribing in OnPause keeps exactly one handler attached
            // however often the activity resumes.
            _adapter.OnItemClick += Adapter_OnItemClick;
            // Reloading on every resume also runs when this activity returns to the foreground
            // after TimeRegActivity.
            Load();
        }


        protected override void OnPause()
        {
            base.OnPause();
            _adapter.OnItemClick -= Adapter_OnItemClick;
        }

        #region ACTION BAR

        public override bool OnCreateOptionsMenu(Android.Views.IMenu menu)
        {
            MenuInflater.Inflate(Resource.Menu.overviewMenu, menu);
            _addButton = menu.FindItem(Resource.Id.overviewMenuAddButton);
            return true;
        }


        public override bool OnOptionsItemSelected(Android.Views.IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Android.Resource.Id.Home:
                    Finish();
                    break;

                case Resource.Id.overviewMenuAddButton:
                    CreateTimeRegistration();
                    break;
            }

            // Both handled cases still go on to the base handler, and its return value is passed
            // on.
            return base.OnOptionsItemSelected(item);
        }

        #endregion


        #region OPEN/CREATE

        /// <summary>
        /// The work runs on a thread-pool thread, and UI changes are sent back with RunOnUiThread.
        /// The clockIn argument is forwarded to the editor when given, but the only call here
        /// passes none.
        /// </summary>
        private async void CreateTimeRegistration(ClockIn clockIn = null)
        {
            StartSpinner();
            await Task.Run(async () =>
            {
                try
                {
                    // Any exception here, for example when no project was long-pressed, is caught
                    // below, and the catch only stops the spinner.
                    int masterProjectId = ProjectModel.Current.LongPressProject.MasterProjectId;
                    var result = await TimeRegHelper.Current.GetSettings(masterProjectId);
                    RunOnUiThread(() =>
                    {
                        StopSpinner();
                        // When the result is unsuccessful, the spinner stops and nothing opens,
                        // with no message shown.
                        if (result.Success)
                        {
                            TimeRegSetting settings = (TimeRegSetting)result.Data;
                            Bundle bundle = new Bundle();
                            bundle.PutInt("masterProjectId", masterProjectId);
                            // Objects are passed as JSON strings because a Bundle stores only
                            // primitive and parcelable values.
                            bundle.PutString("settings", JsonConvert.SerializeObject(settings));

                            if (clockIn != null)
                            {
                                bundle.PutString("clockIn", JsonConvert.SerializeObject(clockIn));
                            }

                            StartNewActivity(typeof(TimeRegActivity), bundle, false, false);
                        }
                    });
                }
                catch
                {
                    RunOnUiThread(() => StopSpinner());
                }
            });
        }

        /// <summary>
        /// No fetch happens here. The settings the model loaded in Load are reused, and the
        /// registration goes in under timeReg instead of masterProjectId.
        /// </summary>
        private void EditTimeRegistration(TimeReg registration)
        {
            Bundle bundle = new Bundle();
            bundle.PutString("timeReg", JsonConvert.SerializeObject(registration));
            bundle.PutString("settings", JsonConvert.SerializeObject(_model.Settings));

            StartNewActivity(typeof(TimeRegActivity), bundle, false, false);
        }

        #endregion

        #region Events

        /// <summary>
        /// Called from OnResume and after a delete. If Setup fails, the method returns with the top
        /// loader still visible and the list unchanged.
        /// </summary>
        private async void Load()
        {
            _topLoader.Visibility = Android.Views.ViewStates.Visible;

            var success = await _model.Setup();

            if (success == false)
            {
                return;
            }

            // The add item is hidden when the settings mode is zero.
            _addButton.SetVisible((int)_model.Settings.Mode != 0);

            var items = new List<SelectableAdapter.ISectionedAdapterItem>();
            // Ids count up from 0 in the order of _model.Registrations. With no registrations, a
            // single placeholder row gets id -1 and is marked not clickable.
            var id = 0;

            if (_model.RegistrationCount != 0)
            {
                foreach (var registration in _model.Registrations)
                {
                    items.Add(new SelectableAdapter.SelectableSectionedAdapterItem()
                    {
                        Id = id++,
                        Title = registration.TitleLabel,
                        Details = registration.DetailLabel,
                    });
                }
            }
            else
            {
                items.Add(new SelectableAdapter.SelectableSectionedAdapterItem()
                {
                    Id = -1,
                    Title = TimeRegistrationListViewModel.TextNoRegistrations,
                    Clickable = false
                });
            }

            _topLoader.Visibility = Android.Views.ViewStates.Gone;
            _adapter.SetData(items);
            _recyclerView.Visibility = Android.Views.ViewStates.Visible;
        }


        private void Adapter_OnItemClick(object sender, int registrationIndex)
        {
            TimeReg registration;

            // The value -1 is the placeholder row's id and is ignored. Any other value is used as
            // an index into _model.Registrations.
            if (registrationIndex != -1)
            {
                registration = _model.Registrations[registrationIndex];
                // The view model maps the chosen option index to an event. The registration is
                // captured before the dialog opens, so the callback acts on the tapped row.
                ShowOptionDialog(new System.Action<int>(index =>
                {
                    switch (_model.SelectionOption(index))
                    {
                        case TimeRegistrationListViewModel.TimeRegistrationOptionEvent.Edit:
                            EditTimeRegistration(registration);
                            break;

                        case TimeRegistrationListViewModel.TimeRegistrationOptionEvent.Delete:
                            // Deletion runs only after confirmation, and the list is reloaded
                            // afterwards so the removed row disappears.
                            ShowConfirm(GeneralTexts.TextInfo, TimeRegistrationListViewModel.TextSureToDelete, GeneralTexts.TextDelete, GeneralTexts.TextNo, async (s, e) =>
                                {
                                    StartSpinner();
                                    await _model.DeleteRegistration(registration);
                                    StopSpinner();
                                    Load();
                                },
                            null, true);
                            break;
                    }
                }), _model.Options);
            }
        }

        #endregion
    }
}
