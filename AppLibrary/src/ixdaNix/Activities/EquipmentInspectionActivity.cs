/*
 * Shows the actions available for one piece of equipment during an inspection task and starts the
 * screen for the chosen action. OnCreate reads the equipment and flags from the intent extras and
 * upgrades them when a stored, not yet uploaded response exists for this task and equipment.
 * CreateButtons builds the action texts from those flags, and LoadData turns them into adapter
 * items whose ids are their positions. GetEvent maps a clicked position back to an action by
 * comparing texts. Opening a child screen sets _childOpened, and returning from it, by result or
 * by resume, closes this screen.
 */
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using AppLibrary;
using AppLibrary.Database;
using static AppLibrary.InspectionViewModel;
using AppLibrary.Localization;
using AppLibrary.Model;
using AppLibrary.NewDesign;
using AppLibrary.Service.NewDesign;
using AppLibrary.ViewModels.NewArchitecture.EquipmentAdministration;
using AppLibrary.ViewModels.NewDesign;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using Result = Android.App.Result;

namespace ixdaNix.Activities
{
    [Activity(Label = "EquipmentInspectionActivity")]
    public class EquipmentInspectionActivity : BaseActivity
    {
        /// <summary>
        /// These request codes go to child screens, but OnActivityResult ignores them and finishes
        /// for any result.
        /// </summary>
        private const int REQUEST_DELETE = 0;
        private const int REQUEST_REMARK = 1;
        private const int REQUEST_INSPECT = 2;
        private const int REQUEST_SKIP = 3;

        private LinearLayout _remarkContainer;
        private TextView _txtTitle;
        private TextView _txtRemark;
        private TextView _txtUser;
        private RecyclerView _recyclerView;
        private SelectableAdapter _adapter;
        private List<string> buttonTexts;
        private AlertDialog _alertDialog;

        Equipment _currentEquipment;
        /// <summary>
        /// _isInspected and _hasLocalInspection decide which buttons appear, and _currentHeader
        /// holds the stored response to resume, if any.
        /// </summary>
        bool _isInspected;
        bool _hasLocalInspection;
        SchemeResponseHeader _currentHeader;
        EquipmentAdministrationCreationViewModel _viewModel;
        string _title;
        /// <summary>
        /// Set after the first resume, so a later resume with _childOpened set means the user is
        /// returning from a child screen.
        /// </summary>
        bool _loaded;
        bool _childOpened;

        protected async override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            _currentEquipment = JsonConvert.DeserializeObject<Equipment>(Intent.GetStringExtra("currentEquipment"));
            _title = Intent.GetStringExtra("title");
            _viewModel = new EquipmentAdministrationCreationViewModel();
            // Both flags default to false when the extra is missing.
            _isInspected = Intent.GetBooleanExtra("isInspected", false);
            _hasLocalInspection = Intent.GetBooleanExtra("hasLocalInspection", false);

            var taskEquipmentResponseForEquipment = ProductManager.Current.GetTaskEquipmentResponseForEquipment(InspectionViewModel.Current.CurrentTask.Id, _currentEquipment.Id);
            // A saved response that is not uploaded and has a positive header id overrides the
            // extras. It marks the equipment as inspected with a local inspection, and its header
            // is kept so that Start or Edit inspection resumes it.
            if (taskEquipmentResponseForEquipment != null && !taskEquipmentResponseForEquipment.IsUploaded && taskEquipmentResponseForEquipment.SchemeResponseHeaderId > 0)
            {
                var response = SchemeManager.Current.SchemeResponseHeaderGet(taskEquipmentResponseForEquipment.SchemeResponseHeaderId, 0).Data;
                if (response is SchemeResponseHeader earlierInspection)
                {
                    _currentHeader = earlierInspection;
                    _hasLocalInspection = true;
                    _isInspected = true;
                }
            }

            // Without a title extra, the action bar uses the name of the equipment that is current
            // in InspectionViewModel.
            if(_title != null)
            {
                SetContentView(Resource.Layout.EquipmentInspectionActivity, _title);
            }
            else
            {
                SetContentView(Resource.Layout.EquipmentInspectionActivity, InspectionViewModel.Current.CurrentEquipment.Name);
            }

            SupportActionBar.SetDisplayHomeAsUpEnabled(true);
            _remarkContainer = FindViewById<LinearLayout>(Resource.Id.linRemark);
            _txtTitle = FindViewById<TextView>(Resource.Id.txtTitle);
            _txtRemark = FindViewById<TextView>(Resource.Id.txtRemark);
            _txtUser = FindViewById<TextView>(Resource.Id.txtUser);

            _recyclerView = FindViewById<RecyclerView>(Resource.Id.recyclerView);
            _recyclerView.SetLayoutManager(new LinearLayoutManager(this));
            // The adapter starts empty; LoadData fills it and attaches it to the list.
            _adapter = new SelectableAdapter(this, new List<SelectableAdapter.ISectionedAdapterItem>());

            LoadData();

        }

        void LoadData()
        {
            CreateButtons();

            var remark = InspectionListViewModel.Remarks.FirstOrDefault(x => x.EquipmentId == _currentEquipment.Id);
            // The remark panel is shown only when the matched remark has a nonzero EquipmentId;
            // otherwise the panel keeps its layout visibility.
            if (remark.EquipmentId != 0)
            {
                _remarkContainer.Visibility = ViewStates.Visible;
                _txtTitle.Text = remark.EquipmentName;
                _txtRemark.Text = remark.Remark;
                _txtUser.Text = remark.User;
            }

            var buttonItems = new List<SelectableAdapter.ISectionedAdapterItem>();
            // Ids count up from 0 in button order, so an item's id equals its position and
            // GetEvent can look the text up in buttonTexts by index.
            var count = 0;
            buttonItems = buttonTexts.Select(x => new SelectableAdapter.SelectableSectionedAdapterItem
            {
                Id = count++,
                Title = x,
                Destructable = false,
                TextColor = Color.Black
            }).ToList<SelectableAdapter.ISectionedAdapterItem>();

            _adapter.SetData(buttonItems);
            _recyclerView.SetAdapter(_adapter);
        }

        void CreateButtons()
        {
            // The list is rebuilt on each call, and its order follows the flags. Not inspected
            // with no local answer gives Start, Skip and Edit equipment. Inspected with a local
            // answer gives Edit inspection, See history and Edit equipment. Edit equipment is
            // always last.
            buttonTexts = new List<string>();

            if (!_isInspected)
            {
                buttonTexts.Add(TextManager.Current.Get("App.Inspection", "StartInspection"));
                buttonTexts.Add(TextManager.Current.Get("App.Inspection", "SkipInspection"));
            }

            if (_hasLocalInspection)
            {
                buttonTexts.Add(TextManager.Current.Get("App.Inspection", "EditInspection"));
            }

            if (_isInspected)
            {
                buttonTexts.Add(TextManager.Current.Get("App.Inspection", "SeeHistory"));
            }
            buttonTexts.Add(TextManager.Current.Get("App.Inspection", "EditEquipment"));
        }

        protected override void OnResume()
        {
            // A resume after a child screen was opened means the user came back from it. The screen closes
            // instead of showing stale buttons, so any action here returns to the previous screen.
            if (_loaded && _childOpened)
            {
                Finish();
            }

            base.OnResume();

            LoadData();

            _loaded = true;
           

            // The handler is added here and removed in OnPause, so only one subscription is active
            // while the screen is in front.
            _adapter.OnItemClick += Adapter_OnItemClick;

        }

        protected override void OnPause()
        {
            base.OnPause();

            _adapter.OnItemClick -= Adapter_OnItemClick;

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
                    Finish();
                    break;
            }
            return base.OnOptionsItemSelected(item);
        }

        protected override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
            // Any child result, including a cancel, closes this screen too.
            Finish();
            return;
        }

        

        EquipmentEvent GetEvent(int index)
        {
            // An index out of range gives None, which the click switch does nothing with.
            if (index >= 0 && index < buttonTexts.Count)
            {
                var button = buttonTexts[index];

                // Matching is by localized text, so these keys must be the same ones CreateButtons
                // uses. Start and Edit inspection lead to the same flow.
                if (button.Equals(TextManager.Current.Get("App.Inspection", "StartInspection")) || button.Equals(TextManager.Current.Get("App.Inspection", "EditInspection")))
                {
                    return EquipmentEvent.StartInspection;
                }

                if (button.Equals(TextManager.Current.Get("App.Inspection", "EditEquipment")))
                {
                    return EquipmentEvent.Edit;
                }

                if (button.Equals(TextManager.Current.Get("App.Inspection", "SkipInspection")))
                {
                    return EquipmentEvent.Skip;
                }

                if (button.Equals(TextManager.Current.Get("App.Inspection", "SeeHistory")))
                {
                    return EquipmentEvent.ViewHistory;
                }
            }
            return EquipmentEvent.None;
        }

        async void Adapter_OnItemClick(object sender, int index)
        {
            var eventAction = GetEvent(index);

            switch (eventAction)
            {
                case EquipmentEvent.StartInspection:
                    OnStartInspection();
                    break;
                case EquipmentEvent.Skip:
                    OnSkip();
                    break;
                case EquipmentEvent.ViewHistory:
                    StartSpinner();
                    Bundle bundletemp = new Bundle();
                    bundletemp.PutString("title", _title);
                    // Set before the start so the next resume closes this screen.
                    _childOpened = true;
                    StartNewActivity(typeof(EquipmentHistoryActivity), bundletemp);
                    StopSpinner();
                    break;
                case EquipmentEvent.Edit:
                    OnEdit();
                    break;
                case EquipmentEvent.Delete:
                    StartSpinner();
                    _childOpened = true;
                    StartNewActivityForResult(typeof(DeleteEquipmentActivity), REQUEST_DELETE);
                    StopSpinner();
                    break;
            }

            // OnEdit and OnStartInspection are not awaited, so this runs once they reach their
            // first await. They stop the spinner again themselves when they finish.
            StopSpinner();
        }

        async void OnEdit()
        {
            StartSpinner();

            // Editing needs fresh equipment data from the service, so when offline only a warning
            // is shown.
            if (branoVik.NetworkManager.IsConnected)
            {
                var equipmentList = await EquipmentService.Current.GetEquipment(new List<int> { _currentEquipment.Id });

                // An empty string is passed when the service returns no equipment.
                var currentEquipment = equipmentList.Count > 0 ? JsonConvert.SerializeObject(equipmentList.FirstOrDefault()) : "";
                var bundle = new Bundle();
                bundle.PutBoolean("fromInspection", true);
                bundle.PutString("currentEquipment", currentEquipment);
                bundle.PutString("Title", TextManager.Current.Get("App.General", "Edit"));

                _childOpened = true;
                StartNewActivity(typeof(EquipmentAdministration.EquipmentAdministrationCreationActivity), bundle);
            }
            else
            {
                ShowAlert(TextManager.Current.Get("App.General", "Warning"), TextManager.Current.Get("App.Alerts", "AlertRequiresInternet"));
            }

            StopSpinner();
        }

        /// <summary>
        /// Picks the scheme that is due soonest. Each linked inspection is due at LastInspected
        /// plus InspectionFrequency months; for example, Jan 10 plus 6 gives Jul 10, which is
        /// chosen over a Sep 1 due date. A null LastInspected counts as due first. Any error is
        /// only logged and gives 0.
        /// </summary>
        int GetSchemeIdToAnswer(Equipment equipment)
        {
            int schemeId = 0;
            try
            {
                // Each entry pairs a due date with a scheme id.
                var tuples = new List<(DateTime? time, int)>();
                if (equipment.EquipmentInspections != null)
                {
                    foreach (var equipmentInspection in equipment.EquipmentInspections)
                    {
                        tuples.Add((equipmentInspection.LastInspected?.AddMonths(equipmentInspection.InspectionFrequency), equipmentInspection.InspectionSchemeId));
                    }
                }

                // The equipment's own scheme is used only when it has no linked inspections. Its
                // LastInspected is taken as the date with no frequency added.
                if (equipment.InspectionSchemeId > 0 && (equipment.EquipmentInspections == null || !equipment.EquipmentInspections.Any()))
                {
                    tuples.Add((equipment.LastInspected, equipment.InspectionSchemeId));
                }

                if (tuples.Count > 0)
                {
                    // Null dates sort as DateTime.MinValue, so they come first. OrderBy is stable,
                    // so equal dates keep list order.
                    schemeId = tuples.OrderBy(i => i.Item1 ?? DateTime.MinValue).First().Item2;
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e.ToString());
            }
            return schemeId;
        }

        async void OnStartInspection()
        {
            StartSpinner();
            var schemeId = GetSchemeIdToAnswer(_currentEquipment);

            Scheme schemeToAnswer = null;
            QuestionResponseViewModel.Current.InInspectionMode = true;

            // Offline, the scheme comes from the local store. Online, it is fetched and then saved
            // locally below.
            if (!branoVik.NetworkManager.IsConnected)
            {
                schemeToAnswer = SchemeManager.Current.GetSchemeById(schemeId);
            }
            else
            {
                schemeToAnswer = await SchemeService.Current.GetSchemeById(schemeId, 0);
            }

            if (schemeToAnswer != null)
            {
                SchemeManager.Current.SchemesSave(new List<Scheme> { schemeToAnswer }, new List<SchemeProject>(), false);

                SchemeModel.Current.SetScheme(schemeToAnswer);
                QuestionResponseViewModel.Current.PrepareForLogEntryWithInspection(_currentEquipment.Name, _currentEquipment.Id);
                // This is null when the equipment has no linked inspection for this scheme, as in
                // the fallback case of GetSchemeIdToAnswer.
                QuestionResponseViewModel.Current.EquipmentInspectionToUpdate = _currentEquipment.EquipmentInspections?.FirstOrDefault(x => x.InspectionSchemeId == schemeToAnswer.Id);
                QuestionResponseViewModel.Current.EquipmentInspectionTask = InspectionViewModel.Current.CurrentTask;
                var equipmentStorage = await ProductManager.Current.GetEquipmentStorage(_currentEquipment.StorageId);
                // The project id is 0 when no storage is found for the equipment.
                QuestionResponseViewModel.Current.StorageProjectId = equipmentStorage?.ProjectId ?? 0;
                SchemeModel.Current.Mode = SchemeMode.FromInspection;

                // With a stored header, the earlier answers are loaded before Begin so the form
                // reopens with them. The menu item is taken from the current task first.
                if (_currentHeader != null)
                {
                    TaskViewModel.Current.MenuItemId = QuestionResponseViewModel.Current.EquipmentInspectionTask.MenuItemId;
                    MenuItemModel.Current.SelectedMenuItem = TaskViewModel.Current.MenuItem;

                    await QuestionResponseViewModel.Current.SelectedHeaderFromExisting(_currentHeader);
                    QuestionResponseViewModel.Current.InInspectionMode = true;
                    await QuestionResponseViewModel.Current.Begin();

                    _childOpened = true;
                    StartNewActivityForResult(typeof(CreateEditSchemeActivity), REQUEST_INSPECT);
                }
                else
                {
                    QuestionResponseViewModel.Current.InInspectionMode = true;
                    await QuestionResponseViewModel.Current.Begin();

                    _childOpened = true;
                    StartNewActivityForResult(typeof(CreateEditSchemeActivity), REQUEST_INSPECT);
                }


            }
            else
            {
                // Shown when no scheme came back for the chosen id.
                ShowAlert(TextManager.Current.Get("App.General", "Info"), TextManager.Current.Get("App.Inspection", "AlertNoSchemeOnInspection"));
            }
            StopSpinner();
        }

        /// <summary>
        /// A skip is recorded through the remark screen, and its result finishes this screen.
        /// </summary>
        void OnSkip()
        {
            StartSpinner();
            _childOpened = true;
            StartActivityForResult(typeof(CreateEquipmentRemarkActivity), REQUEST_SKIP);
            StopSpinner();
        }
    }
}
