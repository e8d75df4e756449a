/*
 * Lets the user pick a storage by walking a hierarchy of storage lists, where each level is a
 * separate view model kept on a stack whose top is the active one. Taps, camera barcodes from a
 * scanner activity, and NFC tag payloads all go to the top view model, which answers with an
 * action type. ExecuteAction turns that action into UI: it pushes a new level, shows a dialog
 * whose choice feeds the next action back into it, shows an alert, or finishes. Creating a storage
 * opens a separate activity, and the new storage is picked up on the next resume.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Support.Design.Widget;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using AppLibrary.ViewModels.NewArchitecture.EquipmentAdministration;
using ixdaNix.Adapters;
using ixdaNix.CustomViews;
using ixdaNix.Extensions;
using ixdaNix.Utils;
using GeneralTexts = AppLibrary.NewDesign.GeneralTexts;
using TextManager = AppLibrary.Localization.TextManager;
using branoVik;
using NfcAdapter = Android.Nfc.NfcAdapter;

namespace ixdaNix.Activities.EquipmentAdministration
{
    [Activity(Label = "")]
    public class EquipmentAdministrationStorageSelectionActivity : BaseActivity
    {
        /// <summary>
        /// Request code used to recognise the scanner's reply in OnActivityResult.
        /// </summary>
        private const int REQUEST_BARCODE = 1;

        /// <summary>
        /// Top of the stack is the level being shown; Home pops it, and LoadNextStructure pushes a
        /// fresh instance.
        /// </summary>
        private Stack<SelectEquipmentStorageViewModel> _viewModels;
        private RecyclerView _recyclerView;
        private EquipmentAdministrationStorageSelectionAdapter _adapter;
        private DefaultButton _createButton;

        /// <summary>
        /// Stack.Peek throws on an empty stack, so this is only read while at least one level
        /// remains.
        /// </summary>
        private SelectEquipmentStorageViewModel ViewModel => _viewModels.Peek();

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.EquipmentAdministrationStorageSelectionLayout, SelectEquipmentStorageViewModel.TextStorages);
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);

            _recyclerView = FindViewById<RecyclerView>(Resource.Id.recyclerView);
            _createButton = FindViewById<DefaultButton>(Resource.Id.btn_create_main);
            _adapter = new EquipmentAdministrationStorageSelectionAdapter(this, new List<object>());
            _recyclerView.SetLayoutManager(new LinearLayoutManager(this));
            _recyclerView.SetAdapter(_adapter);
            _createButton.Text = EquipmentAdministrationCreateStorageViewModel.TextCreateStorage;
            // The stack is created after the adapter and button are set up, and Initialize relies
            // on the first level being pushed here.
            _viewModels = new Stack<SelectEquipmentStorageViewModel>();
            _viewModels.Push(new SelectEquipmentStorageViewModel());

            Initialize();
        }

        protected override void OnResume()
        {
            base.OnResume();
            // Handlers are attached on resume and detached on pause, so a repeated resume never
            // adds a second subscription.
            _adapter.OnItemClick += OnStorage_Clicked;
            _createButton.Click += CreateButton_Click;
            // Runs on every resume, so returning from the creation activity lets the current level
            // act on a newly created storage.
            CheckForCreatedStorage();
        }

        protected override void OnPause()
        {
            base.OnPause();
            this.StopForegroundDispatchForNfc();
            _adapter.OnItemClick -= OnStorage_Clicked;
            _createButton.Click -= CreateButton_Click;
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            MenuInflater.Inflate(Resource.Menu.SearchMenu, menu);
            IMenuItem nfcMenuItem = menu.GetItem(0);
            IMenuItem cameraMenuItem = menu.GetItem(1);
            Android.Nfc.NfcAdapter adapter = Android.Nfc.NfcAdapter.GetDefaultAdapter(this);
            // GetDefaultAdapter returns null on devices without NFC hardware, which hides the item
            // as well.
            var nfcEnabled = adapter != null && adapter.IsEnabled;
            // The NFC item is shown only while NFC is present and enabled; the camera item itself
            // is never hidden here.
            nfcMenuItem.SetVisible(nfcEnabled);
            return true;
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item.ItemId == Android.Resource.Id.Home)
            {
                // Popping before the check means leaving the last level empties the stack and
                // closes the screen instead of reloading.
                _viewModels.Pop();
                if (_viewModels.Count > 0)
                {
                    Initialize();
                }
                else
                {
                    OnBackPressed();
                }
            }
            else if (item.ItemId == Resource.Id.nfc_menu)
            {
                this.ShowNfcDialog();
            }
            else if (item.ItemId == Resource.Id.camera_menu)
            {
                StartNewActivityForResult(typeof(ixdaNix.Activities.Cameras.BarcodeScanner), REQUEST_BARCODE);
            }
            return true;
        }

        protected override async void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
            // Cancelled scans and replies to other request codes are ignored.
            if (resultCode == Result.Ok && requestCode == REQUEST_BARCODE)
            {
                // The scanner returns the code under the "data" extra, and it is looked up like an
                // NFC payload.
                var code = data.GetStringExtra("data");
                SelectEquipmentStorageViewModel.ActionType action = await ViewModel.FindStorageByBarcode(code);
                ExecuteAction(action);
            }
        }

        protected override async void OnNewIntent(Intent intent)
        {
            // NFC tag intents arrive here, and an intent whose payload the helper returns as null
            // is ignored.
            var nfcData = NfcUtils.GetPayloadFromTagIntent(intent.GetParcelableArrayExtra(NfcAdapter.ExtraNdefMessages));
            if (nfcData != null)
            {
                SelectEquipmentStorageViewModel.ActionType action = await ViewModel.FindStorageByBarcode(nfcData);
                ExecuteAction(action);
                // The NFC dialog is dismissed only after the tag has been handled, including any
                // dialog or navigation the action started.
                this.DismissNfcDialog();
            }
        }

        private async void CheckForCreatedStorage()
        {
            // Nothing is done unless the view model reports a created storage, so ordinary resumes
            // leave the list as it is.
            if (ViewModel.StorageCreated)
            {
                // The list is rebuilt first so the created storage is visible while SelectStorage
                // runs under the spinner.
                UpdateList();
                StartSpinner();
                SelectEquipmentStorageViewModel.ActionType action = await ViewModel.SelectStorage();
                ExecuteAction(action);
                StopSpinner();
            }
        }

        /// <summary>
        /// Builds one flat list of header strings and storage items, and a section with no items
        /// gets no header; for example, two main and zero project storages give [TextStorages, m1,
        /// m2].
        /// </summary>
        private void UpdateList()
        {
            var list = new List<object>();
            if(ViewModel.MainStorageList.Count > 0)
            {
                list.Add(SelectEquipmentStorageViewModel.TextStorages);
                list.AddRange(ViewModel.MainStorageList);
            }
            if(ViewModel.ProjectStorageList.Count > 0)
            {
                list.Add(SelectEquipmentStorageViewModel.TextProjects);
                list.AddRange(ViewModel.ProjectStorageList);
            }
            _adapter.Items = list;
        }

        /// <summary>
        /// Loads the current top level, and a failed load closes the whole screen, not just that
        /// level.
        /// </summary>
        private async void Initialize()
        {
            var initialized = await ViewModel.Initialize();
            if(initialized)
            {
                UpdateList();
            }
            else
            {
                Finish();
            }
        }

        /// <summary>
        /// Maps every action type to a UI step; the status, answer and skip callbacks call back
        /// into this method, so chains of actions are handled here.
        /// </summary>
        private void ExecuteAction(SelectEquipmentStorageViewModel.ActionType action)
        {
            switch (action)
            {
                case SelectEquipmentStorageViewModel.ActionType.LoadNextStructure:
                    // The new level is pushed before Initialize so that Initialize loads it rather
                    // than the level that was tapped.
                    _viewModels.Push(new SelectEquipmentStorageViewModel());
                    Initialize();
                    break;
                case SelectEquipmentStorageViewModel.ActionType.SelectStatus:
                    // The chosen option index goes to SelectStatus, and its result is dispatched
                    // again.
                    ShowOptionDialog(async (index) =>
                    {
                        StartSpinner();
                        SelectEquipmentStorageViewModel.ActionType nextAction = await ViewModel.SelectStatus(index);
                        StopSpinner();
                        ExecuteAction(nextAction);
                    }, ViewModel.StatusOptions);
                    break;
                case SelectEquipmentStorageViewModel.ActionType.GoToBulkScan:
                    Finish();
                    StartNewActivity(typeof(EquipmentAdministrationScanActivity));
                    break;
                case SelectEquipmentStorageViewModel.ActionType.FinishWithScheme:
                    Finish();
                    SetResult(Result.Ok);
                    StartNewActivity(typeof(CreateEditSchemeActivity));
                    break;
                case SelectEquipmentStorageViewModel.ActionType.AskIfSchemesShouldBeAnswered:
                    {
                        // Answer runs the async AnswerSchemes, Skip runs the synchronous
                        // DontAnswerSchemes, and either result is dispatched again.
                        ShowConfirm(
                            GeneralTexts.TextInfo,
                            SelectEquipmentStorageViewModel.TextAlertReturnSchemes,
                            SelectEquipmentStorageViewModel.TextAnswer,
                            GeneralTexts.TextSkip,
                            async (object s, DialogClickEventArgs e) =>
                            {
                                SelectEquipmentStorageViewModel.ActionType nextAction = await ViewModel.AnswerSchemes();
                                ExecuteAction(nextAction);
                            },
                            (object s, DialogClickEventArgs e) =>
                            {
                                SelectEquipmentStorageViewModel.ActionType nextAction = ViewModel.DontAnswerSchemes();
                                ExecuteAction(nextAction);
                            },
                            false);
                        break;
                    }

                case SelectEquipmentStorageViewModel.ActionType.Finish:
                case SelectEquipmentStorageViewModel.ActionType.StorageSelected:
                    {
                        // Both actions report success to the caller before closing.
                        SetResult(Result.Ok);
                        Finish();
                        break;
                    }
                case SelectEquipmentStorageViewModel.ActionType.StorageNotFound:
                    ShowAlert(SelectEquipmentStorageViewModel.TextAlertScanNoResult);
                    break;
                case SelectEquipmentStorageViewModel.ActionType.Error:
                    ShowAlert(GeneralTexts.TextInfo, GeneralTexts.TextError);
                    break;
                case SelectEquipmentStorageViewModel.ActionType.FinishedMoving:
                    // Only a toast is shown and the screen stays open.
                    Toast.MakeText(global::Android.App.Application.Context, TextManager.Current.Get("App.EquipmentAdministration", "AlertEquipmentMoved"), ToastLength.Short).Show();
                    break;
                case SelectEquipmentStorageViewModel.ActionType.FinishWithMultipleSchemes:
                // These actions need no UI step here.
                case SelectEquipmentStorageViewModel.ActionType.FinishAndReload:
                case SelectEquipmentStorageViewModel.ActionType.StorageAdded:
                    break;
            }
        }

        /// <summary>
        /// The id comes from the adapter's click event and is resolved by the view model.
        /// </summary>
        private async void OnStorage_Clicked(int id)
        {
            SelectEquipmentStorageViewModel.ActionType action = await ViewModel.SelectStorageById(id);
            ExecuteAction(action);
        }

        private void CreateButton_Click(object sender, EventArgs e)
        {
            // Creating a storage needs a connection; offline, only a warning is shown.
            if (NetworkManager.IsConnected)
            {
                // A main or a project storage, unless the caller prohibits project storages.
                ShowOptionDialog(index =>
                {
                    // The chosen type is stored on the view model before the creation activity
                    // opens, and OnResume's CheckForCreatedStorage later acts on the result.
                    ViewModel.CreateStorage(ViewModel.CreationTypeForIndex(index));
                    StartNewActivity(typeof(EquipmentAdministrationCreateStorageActivity));
                }, ViewModel.ProhibitProjectStorageCreation ? new[] { SelectEquipmentStorageViewModel.CreationTypeOptions[0] } : SelectEquipmentStorageViewModel.CreationTypeOptions);
            }
            else
            {
                ShowAlert(TextManager.Current.Get("App.General", "Warning"), TextManager.Current.Get("App.Alerts", "AlertRequiresInternet"));
            }
        }
    }
}
