/*
 * Gathers equipment items from camera barcodes and NFC tag payloads and shows them in a list, then
 * asks the view model to move them when the move button is pressed. Both input paths end in
 * EquipmentScanViewModel.RegisterScan, and its ScanResult decides whether the list is refreshed,
 * an alert is shown or nothing happens. OnCreate builds the detector, the optional camera source
 * and the view model, then starts an async load. OnResume and OnPause attach and detach the
 * adapter, button and NFC handlers as a pair. After a move, the returned ActionType either opens a
 * confirm dialog, closes the screen (possibly opening a scheme screen), or lists equipment that
 * cannot be moved.
 */
using System;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Gms.Vision;
using Android.Gms.Vision.Barcodes;
using Android.Media;
using Android.OS;
using Android.Runtime;
using Android.Support.Design.Widget;
using Android.Support.V4.App;
using Android.Support.V4.Content;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using AppLibrary.Helpers.NewArchitecture;
using AppLibrary.ViewModels.NewArchitecture.EquipmentAdministration;
using ixdaNix.Adapters;
using ixdaNix.CustomViews;
using ixdaNix.Extensions;
using ixdaNix.Utils;
using Java.Lang;
using Permission = Android.Content.PM.Permission;
using NfcAdapter = Android.Nfc.NfcAdapter;

namespace ixdaNix.Activities.EquipmentAdministration
{
    /// <summary>
    /// Collects equipment by camera barcode or NFC tag, then moves all scanned items to the storage
    /// chosen earlier.
    /// </summary>
    [Activity(Label = "", ConfigurationChanges =
              ConfigChanges.ScreenSize | ConfigChanges.Orientation)]
    [IntentFilter(new[] { "android.nfc.action.NDEF_DISCOVERED", "android.intent.category.DEFAULT" })]
    public class EquipmentAdministrationScanActivity: BaseActivity, Detector.IProcessor
    {
        // Used both for the permission checks in OnCreate, OnResume and OnPause and for the
        // permission request.
        private const string CAMERA_PERMISSION = Android.Manifest.Permission.Camera;

        // Created in OnCreate after the adapter; all scan registration, list changes and moves go
        // through it.
        private EquipmentScanViewModel _viewModel;

        TextView _titleText;
        CameraSource _cameraSource;
        CameraSourcePreview _preview;
        TextView _sectionText;
        RecyclerView _recyclerView;
        ScannedEquipmentAdapter _adapter;
        DefaultButton _moveButton;
        // Played on each successful camera scan in Search; the NFC path in OnNewIntent does not
        // play it.
        MediaPlayer _scanSound;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.EquipmentAdministrationScanLayout, string.Empty);
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);
            
            _titleText = FindViewById<TextView>(Resource.Id.equipmentAdministrationScanTitle);
            _preview = FindViewById<CameraSourcePreview>(Resource.Id.preview);
            _recyclerView = FindViewById<RecyclerView>(Resource.Id.recyclerView);
            _sectionText = FindViewById<TextView>(Resource.Id.theSECTIONTEXT);
            _moveButton = FindViewById<DefaultButton>(Resource.Id.theBUTTON);

            // The detector sends each frame's results to this activity through
            // Detector.IProcessor; no barcode format restriction is set here.
            var barcodeDetector =
                new BarcodeDetector.Builder(Android.App.Application.Context).Build();
            barcodeDetector.SetProcessor(this);

            // The camera source exists only when the ShowQR setting is on; otherwise _cameraSource
            // stays null and the preview is hidden.
            if (EquipmentAdministrationHelper.CurrentSettings.ShowQR)
            {
                _cameraSource = new CameraSource
                    .Builder(global::Android.App.Application.Context, barcodeDetector)
                    .SetFacing(CameraFacing.Back)
                    .SetRequestedFps(15.0f)
                    .SetAutoFocusEnabled(true)
                    .Build();
                _preview.Visibility = ViewStates.Visible;
            }
            else
            {
                _preview.Visibility = ViewStates.Gone;
            }

            // When the permission is missing, the camera starts later in
            // OnRequestPermissionsResult instead of OnResume.
            if(ContextCompat.CheckSelfPermission(this, CAMERA_PERMISSION) != Permission.Granted)
            {
                // REQUEST_CODE_CAMERA is an instance field with an initializer, so it already
                // holds 1012 here even though it is declared at the end of the class.
                ActivityCompat.RequestPermissions(this, new[] { CAMERA_PERMISSION }, REQUEST_CODE_CAMERA);
            }

            _sectionText.Text = EquipmentScanViewModel.TextEquipment;
            _recyclerView.SetLayoutManager(new LinearLayoutManager(this));
            _adapter = new ScannedEquipmentAdapter(this);
            _recyclerView.SetAdapter(_adapter);
            _moveButton.Text = EquipmentScanViewModel.TextMove;
            _scanSound = MediaPlayer.Create(this, Resource.Raw.blip);
            _viewModel = new EquipmentScanViewModel();
            // Initialize is async void and is not awaited, so OnResume can run before the view
            // model has finished loading.
            Initialize();
        }

        protected override void OnResume()
        {
            base.OnResume();
            // Foreground dispatch is active only between OnResume and OnPause, so tags read while
            // the screen is visible arrive through OnNewIntent.
            this.SetupForegroundDispatchForNfc();
            // Subscribing here and unsubscribing in OnPause keeps exactly one subscription per
            // resume; subscribing anywhere else as well would make each click fire twice.
            _adapter.OnRemoveClicked += Adapter_OnRemoveClicked;

            if (ContextCompat.CheckSelfPermission(this, CAMERA_PERMISSION) == Permission.Granted)
            {
                StartCameraSource();
            }
            _moveButton.Click += MoveButton_Click;
        }

        protected override void OnPause()
        {
            base.OnPause();
            this.StopForegroundDispatchForNfc();
            _adapter.OnRemoveClicked -= Adapter_OnRemoveClicked;

            // The preview is stopped only when the permission is granted, the same condition under
            // which it was started.
            if (ContextCompat.CheckSelfPermission(this, CAMERA_PERMISSION) == Permission.Granted)
            {
                _preview.Stop();
            }
            _moveButton.Click -= MoveButton_Click;
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            // Null when ShowQR is off or the camera failed to start.
            _cameraSource?.Release();
            // The camera is released first, then all adapter event subscriptions are dropped.
            _adapter.RemoveAllEvents();
        }

        protected override void OnNewIntent(Intent intent)
        {
            // The NDEF messages extra is turned into a payload string; a null payload means the
            // intent is ignored.
            var nfcData = NfcUtils.GetPayloadFromTagIntent(intent.GetParcelableArrayExtra(NfcAdapter.ExtraNdefMessages));
            if (nfcData != null)
            {
                // Uses the same RegisterScan as the camera path, but without the spinner, the
                // sound or the IsSearching check, and on failure shows a fixed not-found text
                // instead of result.AlertMessage.
                EquipmentScanViewModel.ScanResult result = _viewModel.RegisterScan(nfcData);
                if (result.Success)
                {
                    _adapter.Equipment = _viewModel.ScannedEquipmentData;
                }
                else
                {
                    if (!result.Ignore)
                    {
                        ShowAlert(EquipmentScanViewModel.TextAlertEquipmentCouldNotBeFound);
                    }
                }
            }
        }

        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Permission[] grantResults)
        {
            base.OnRequestPermissionsResult(requestCode, permissions, grantResults);

            // Only one permission is requested, so index 0 is the camera result; an empty or
            // denied result leaves the camera off and shows no message.
            if (grantResults != null && grantResults.Count() > 0)
            {
                var result = grantResults[0];

                if (result == Permission.Granted)
                {
                    StartCameraSource();
                }
            }
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            // No menu is inflated, so the action bar shows only the Up arrow.
            return true;
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Android.Resource.Id.Home:
                    // After Finish, the break falls through to the base call, and its result is
                    // what gets returned.
                    Finish();
                    break;
            }

            return base.OnOptionsItemSelected(item);
        }

        void StartCameraSource()
        {
            try
            {
                // A start failure releases the source and sets it to null, so later starts receive
                // null.
                _preview.Start(_cameraSource);
            }
            catch (System.Exception)
            {
                //Camera failed to start
                _cameraSource?.Release();
                _cameraSource = null;
            }
        }

        // Called by the detector for every frame with results, at up to about 15 per second, so
        // the same code arrives many times; only the first barcode in a frame is used.
        void Detector.IProcessor.ReceiveDetections(Detector.Detections detections)
        {
            var items = detections.DetectedItems;
            if (items != null && items.Size() > 0)
            {
                // Takes the entry at position 0 of the detected items; JavaCast turns the Java
                // object into a Barcode so its DisplayValue can be read.
                Barcode barcode = items.ValueAt(0).JavaCast<Barcode>();
                string code = barcode.DisplayValue;
                // Detections arrive on the detector's thread, so the search is posted to the UI
                // thread; the code string is captured before posting.
                RunOnUiThread(() => Search(code));
            }
        }

        // Nothing is freed here; the camera source is released in OnDestroy.
        void Detector.IProcessor.Release()
        {
            
        }

        private void Search(string code)
        {
            // While the view model is searching, new detections are dropped so they don't overlap.
            if (!_viewModel.IsSearching)
            {
                // RegisterScan is called synchronously here, so the spinner starts and stops
                // within the same UI-thread call.
                StartSpinner();

                EquipmentScanViewModel.ScanResult result = _viewModel.RegisterScan(code);
                if (result.Success)
                {
                    // The sound plays only on success, so ignored repeat frames stay silent.
                    _scanSound.Start();
                    _adapter.Equipment = _viewModel.ScannedEquipmentData;
                }
                else if(!result.Ignore)
                {
                    ShowAlert(result.AlertMessage);
                }

                StopSpinner();
            }
        }

        private async void Initialize()
        {
            // The await returns to the UI thread, so the title and Finish below run there.
            var initialized = await _viewModel.Initialize();
            if (initialized)
            {
                // The title reads the move-to text, then the target storage breadcrumb.
                _titleText.Text = EquipmentScanViewModel.TextMoveTo + " " + _viewModel.StorageBreadcrumb;
            }
            else
            {
                // A failed load closes the screen, since no target storage is known.
                Finish();
            }
        }

        private void Adapter_OnRemoveClicked(int index)
        {
            // The view model owns the list; after each change the adapter is given its data again.
            _viewModel.DeleteAtIndex(index);
            _adapter.Equipment = _viewModel.ScannedEquipmentData;
        }

        private async void MoveButton_Click(object sender, EventArgs e)
        {
            StartSpinner();
            // The spinner stays visible while MoveEquipment is awaited.
            EquipmentScanViewModel.ActionType action = await _viewModel.MoveEquipment();
            switch (action)
            {
                case EquipmentScanViewModel.ActionType.Error:
                    ShowAlert(AppLibrary.NewDesign.GeneralTexts.TextError);
                    break;
                case EquipmentScanViewModel.ActionType.AskIfSchemesShouldBeAnswered:
                    {
                        // Answer awaits AnswerSchemes and closes the screen only on the two scheme
                        // outcomes; Skip runs DontAnswerSchemes and always closes the screen.
                        ShowConfirm(
                            AppLibrary.NewDesign.GeneralTexts.TextInfo,
                            EquipmentScanViewModel.TextAlertReturnSchemes,
                            EquipmentScanViewModel.TextAnswer,
                            AppLibrary.NewDesign.GeneralTexts.TextSkip,
                            async (object s, DialogClickEventArgs evt) =>
                            {
                                EquipmentScanViewModel.ActionType actionType = await _viewModel.AnswerSchemes();
                                // Only these two outcomes close the screen; the scheme screen
                                // starts after Finish, through the UI thread.
                                if (actionType == EquipmentScanViewModel.ActionType.FinishWithScheme)
                                {
                                    Finish();
                                    RunOnUiThread(() =>
                                    {
                                        StartNewActivity(typeof(CreateEditSchemeActivity));
                                    });
                                }
                                else if(actionType == EquipmentScanViewModel.ActionType.FinishWithMultipleSchemes)
                                {
                                    Finish();
                                    RunOnUiThread(() =>
                                    {
                                        StartNewActivity(typeof(EquipmentAdministrationSchemeListActivity));
                                    });
                                }
                            },
                            (object s, DialogClickEventArgs evt) =>
                            {
                                // The skip path always ends with Finish on the UI thread, whatever
                                // DontAnswerSchemes returns.
                                EquipmentScanViewModel.ActionType actionType = _viewModel.DontAnswerSchemes();
                                RunOnUiThread(() =>
                                {
                                    Finish();
                                });
                            },
                            false);
                    };
                    break;
                // A plain successful move closes the screen with no result set.
                case EquipmentScanViewModel.ActionType.Finish:
                    RunOnUiThread(() =>
                    {
                        Finish();
                    });
                    break;
                // Nothing moves; every blocked item is listed as "Name (Status: 'x')", one per
                // line.
                case EquipmentScanViewModel.ActionType.MovePrevented:
                    // Example: Drill with status Lent and Ladder with status Broken give the
                    // header line, then "Drill (Status: 'Lent')", then "Ladder (Status:
                    // 'Broken')", each ending in a newline.
                    string message = EquipmentScanViewModel.TextCantMoveEquipment + ":\n";
                    foreach (AppLibrary.Model.EquipmentMinimal equipmentMinimal in _viewModel.UnmoveableEquipment)
                    {
                        message += equipmentMinimal.Name + " (Status: '" + equipmentMinimal.Status.Name  + "')\n";
                    }
                    ShowAlert(AppLibrary.NewDesign.GeneralTexts.TextWarning, message);
                    break;
            }
            // Runs right after the switch, even when a dialog is still open.
            StopSpinner();
        }

        // Request code for the camera permission prompt; OnRequestPermissionsResult ignores the
        // code and checks only the first grant result.
        private int REQUEST_CODE_CAMERA = 1012;
    }
}
