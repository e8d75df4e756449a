/*
 * Runs a full-screen camera screen on top of the CameraView library. It picks the camera API for
 * some manufacturers, asks for the camera permission, and connects buttons, volume keys and pinch
 * zoom to the view. Captured JPEG bytes go to the nested CameraCallback, which does one of three
 * things: writes them to a path from the launching intent and returns that path, uploads them as a
 * documentation image and queues local processing, or passes them to the equipment view models. An
 * orientation listener keeps _orientationDegrees current so each saved image carries a rotation.
 * The static take-multiple flag decides whether the screen closes after every picture or stays
 * open until back or close returns the last result.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Media;
using Android.OS;
using Android.Runtime;
using Android.Support.V4.App;
using Android.Support.V4.Content;
using Android.Views;
using Android.Widget;
using AppLibrary;
using AppLibrary.Model;
using AppLibrary.NewDesign;
using AppLibrary.ViewModels;
using AppLibrary.ViewModels.NewArchitecture.EquipmentAdministration;
using Com.Google.Android.Cameraview;
using ixdaNix.Widgets;
using ixdaNix.Utils;
using Newtonsoft.Json;
using System;
using Console = System.Console;
using Result = AppLibrary.Model.Result;
using Task = System.Threading.Tasks.Task;

namespace ixdaNix
{
    [Activity(Label = "CameraViewActivity")]
    public class CameraViewActivity : Activity, View.IOnTouchListener
    {
        /// <summary>
        /// Values written to CameraView.Flash, mapped from the three flash button modes in
        /// BtnFlash_OnToggled.
        /// </summary>
        private const int FlashOff = 0;
        private const int FlashOn = 1;
        private const int FlashAuto = 3;
        private const int FacingBack = 0;

        /// <summary>
        /// Not read or written anywhere in this class.
        /// </summary>
        public bool preview;

        private CameraCallback _callback;
        private CameraView _cameraView;
        private ImageButton _btnTakePicture;
        private TripleToggleButton _btnFlash;
        private ToggleButton _btnMultiple;
        private ImageButton _btnClose;
        /// <summary>
        /// Static, so the multiple-shot choice outlives this activity instance and seeds the toggle
        /// in the next OnCreate.
        /// </summary>
        public static bool _takeMultiple;
        private View _shutterView;
        MediaPlayer _shutterPlayer;
        /// <summary>
        /// Set by MyOrientationListener and read by CameraCallback.SaveImage as the rotation of the
        /// image being saved.
        /// </summary>
        protected int _orientationDegrees;
        MyOrientationListener _orientationListener;
        ScaleGestureDetector _scaleDetector;
        ScaleListener _scaleListener;
        protected DateTime _startTime;
        bool _hasLoaded = false;
        /// <summary>
        /// Records in OnPause whether the camera was open, so OnResume reopens only a camera that
        /// was running.
        /// </summary>
        bool _restartCamera;

        public View ShutterView
        {
            get => _shutterView;
            set => _shutterView = value;
        }

        public bool TakeMultiple => _takeMultiple;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            _orientationListener = new MyOrientationListener(this);

            // Runs before SetContentView, so the static CameraView.Type is already set when the
            // layout inflates the CameraView.
            SetupCameraAPIType();

            SetContentView(Resource.Layout.activity_new_camera);

            _cameraView = FindViewById<CameraView>(Resource.Id.camera_view);
            _scaleListener = new ScaleListener(_cameraView);
            _scaleDetector = new ScaleGestureDetector(this, _scaleListener);
            _cameraView.SetOnTouchListener(this);

            _btnTakePicture = FindViewById<ImageButton>(Resource.Id.btn_take_picture);
            _btnFlash = FindViewById<TripleToggleButton>(Resource.Id.btn_flash);
            _btnFlash.State = 1;
            _btnMultiple = FindViewById<ToggleButton>(Resource.Id.btn_multiple);
            _btnMultiple.Checked = _takeMultiple;
            _btnClose = FindViewById<ImageButton>(Resource.Id.btn_close);
            _shutterView = FindViewById<View>(Resource.Id.shutter_view);
            _shutterPlayer = MediaPlayer.Create(this, Resource.Raw.camera_shutter_click);

            // The callback keeps the last upload Result; after re-creation it is restored from the
            // JSON that OnSaveInstanceState wrote under "callback". A saved null comes back as
            // null.
            if (_callback == null)
            {
                _callback = new CameraCallback(_shutterPlayer);
                // With this extra set, pictures go to the equipment view models instead of the
                // documentation upload.
                _callback.ForEquipmentAdministration = Intent.GetBooleanExtra("for_equipment", false);
                if (savedInstanceState != null)
                {
                    _callback.result = JsonConvert.DeserializeObject<Result>(savedInstanceState.GetString("callback"));
                }
            }

            // With the permission granted, the camera is configured and started at once. Otherwise
            // it is requested with request code 1, and OnRequestPermissionsResult attaches the
            // callback and starts the camera.
            if (ContextCompat.CheckSelfPermission(this, Android.Manifest.Permission.Camera) == Permission.Granted)
            {
                _callback.Activity = this;
                _cameraView.Flash = FlashAuto;
                _cameraView.AddCallback(_callback);
                // On API level 16 and below, the preview is fixed to a 4:3 aspect ratio.
                if ((int)Build.VERSION.SdkInt <= 16) _cameraView.AspectRatio = AspectRatio.Of(4, 3);
                _cameraView.Facing = FacingBack;
                _cameraView.Start();
            }
            else
            {
                ActivityCompat.RequestPermissions(this, new[] { Android.Manifest.Permission.Camera }, 1);
            }
        }

        /// <summary>
        /// Every touch on the camera view goes only to the scale detector and is reported as
        /// handled, so the view itself gets no touch handling.
        /// </summary>
        public bool OnTouch(View v, MotionEvent e)
        {
            _scaleDetector.OnTouchEvent(e);
            return true;
        }

        /// <summary>
        /// Sets the static camera API type to Camera1 for the two manufacturers handled here. For
        /// the first one this happens only when the devices_with_missing_sensor_orientation
        /// resource is false. Any other device keeps the library's default type.
        /// </summary>
        private void SetupCameraAPIType()
        {
            var manufacturer = GeneralUtils.Manufacturer;
            switch (manufacturer)
            {
                case GeneralUtils.DeviceManufacturer.Samsung:
                    if (!Resources.GetBoolean(Resource.Boolean.devices_with_missing_sensor_orientation))
                    {
                        CameraView.Type = CameraView.CameraType.Camera1;
                    }

                    break;
                case GeneralUtils.DeviceManufacturer.OnePlus:
                    CameraView.Type = CameraView.CameraType.Camera1;
                    break;
            }
        }

        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Permission[] grantResults)
        {
            // 1 is the request code passed to RequestPermissions in OnCreate. A denied or
            // cancelled request (empty grantResults) leaves the camera closed.
            if (requestCode == 1)
            {
                if (grantResults.Length > 0 && grantResults[0] == Permission.Granted)
                {
                    _callback.Activity = this;
                    _cameraView.AddCallback(_callback);
                    _cameraView.Start();
                }
            }
        }

        public override bool OnKeyDown(Keycode keyCode, KeyEvent e)
        {
            if ((keyCode == Keycode.VolumeUp || keyCode == Keycode.VolumeDown))
            {
                // The shutter only fires on an open camera. The key is consumed either way, so the
                // system volume never changes on this screen.
                if (_cameraView.IsCameraOpened)
                    _cameraView.TakePicture();
                return true; // Disable volume buttons
            }
            else
                return base.OnKeyDown(keyCode, e);
        }

        protected override void OnResume()
        {
            base.OnResume();

            _orientationListener?.Enable();

            // Only a camera that OnPause closed is opened again; it is first opened once the
            // permission is there.
            if (_restartCamera)
            {
                _restartCamera = false;
                _cameraView.Start();
            }

            // Handlers are added here and removed in OnPause, so each button has exactly one
            // subscription while the activity is in the foreground.
            _btnTakePicture.Click += BtnTakePicture_Click;
            _btnFlash.OnToggled += BtnFlash_OnToggled;
            _btnMultiple.CheckedChange += BtnMultiple_CheckedChange;
            _btnClose.Click += BtnClose_Click;
        }

        protected override void OnPause()
        {
            base.OnPause();

            _orientationListener?.Disable();

            // Read before Stop, because Stop closes the camera.
            _restartCamera = _cameraView.IsCameraOpened;
            _cameraView.Stop();

            _btnTakePicture.Click -= BtnTakePicture_Click;
            _btnFlash.OnToggled -= BtnFlash_OnToggled;
            _btnMultiple.CheckedChange -= BtnMultiple_CheckedChange;
            _btnClose.Click -= BtnClose_Click;
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            _cameraView.RemoveCallback(_callback);
            _cameraView.Stop();
            // The callback plays this same player, so it must not be used after this point.
            _shutterPlayer.Release();
        }

        public override void OnBackPressed()
        {
            // In multiple mode each picture is saved without finishing, so the last upload Result
            // is returned here. In single mode SaveImage already set the result before finishing.
            if (_takeMultiple && _callback.result != null)
            {
                _callback.SetCameraAcitivityResult(_callback.result);
            }
            Finish();
        }

        protected override void OnSaveInstanceState(Bundle outState)
        {
            base.OnSaveInstanceState(outState);

            // Stored as JSON so OnCreate can restore the last Result when the activity is
            // re-created.
            outState.PutString("callback", JsonConvert.SerializeObject(_callback.result));
        }

        private void BtnTakePicture_Click(object sender, EventArgs e)
        {
            if (_cameraView.IsCameraOpened)
                _cameraView.TakePicture();
        }

        private void BtnFlash_OnToggled(TripleToggleButton.FlashMode flashMode)
        {
            switch (flashMode)
            {
                case TripleToggleButton.FlashMode.On:
                    _cameraView.Flash = FlashOn;
                    break;
                case TripleToggleButton.FlashMode.Auto:
                    _cameraView.Flash = FlashAuto;
                    break;
                case TripleToggleButton.FlashMode.Off:
                    _cameraView.Flash = FlashOff;
                    break;
            }
        }

        private void BtnMultiple_CheckedChange(object sender, CompoundButton.CheckedChangeEventArgs e)
        {
            // Both static flags change together: this one feeds the toggle state, and the
            // callback's decides in SaveImage whether to finish after a picture.
            _takeMultiple = e.IsChecked;
            CameraCallback.TakeMultiple = e.IsChecked;
        }

        private void BtnClose_Click(object sender, EventArgs e)
        {
            if (_takeMultiple && _callback.result != null)
            {
                _callback.SetCameraAcitivityResult(_callback.result);
            }
            Finish();
        }

        /// <summary>
        /// Turns the pinch gesture into zoom relative to the zoom level at the start of the
        /// gesture, rather than compounding on every step.
        /// </summary>
        class ScaleListener : ScaleGestureDetector.SimpleOnScaleGestureListener
        {
            CameraView _cameraView;
            float _beginZoom;

            public ScaleListener(CameraView cameraView)
            {
                _cameraView = cameraView;
            }

            public override bool OnScale(ScaleGestureDetector detector)
            {
                _cameraView.Zoom = (float)(_beginZoom * detector.ScaleFactor);
                // Clamped to the range 1 to MaxZoom. Example: start zoom 2.0 and scale factor 1.5
                // give 3.0, which becomes MaxZoom if MaxZoom is lower; a factor of 0.3 gives 0.6,
                // which rises to 1.
                _cameraView.Zoom = Math.Max(1, Math.Min(_cameraView.Zoom, _cameraView.MaxZoom));

                return base.OnScale(detector);
            }

            public override bool OnScaleBegin(ScaleGestureDetector detector)
            {
                _beginZoom = _cameraView.Zoom;
                return base.OnScaleBegin(detector);
            }

            public override void OnScaleEnd(ScaleGestureDetector detector)
            {
                base.OnScaleEnd(detector);
            }
        }

        /// <summary>
        /// Buckets the sensor angle into 0, 90, 180 or 270 degrees, then adds per-device offsets.
        /// The value is recomputed from scratch on every call, so offsets never pile up across
        /// events.
        /// </summary>
        internal class MyOrientationListener : OrientationEventListener
        {
            private CameraViewActivity mCameraActivity;
            public MyOrientationListener(CameraViewActivity context) : base(context)
            {
                mCameraActivity = context;
            }

            public override void OnOrientationChanged(int orientation)
            {
                // The buckets are 90 degrees wide and centred on each axis: 30 and 350 map to 0,
                // 100 maps to 90, 200 maps to 180 and 300 maps to 270. An unknown orientation (-1)
                // also falls into this first bucket.
                if (orientation <= 45 || orientation > 315)
                {
                    Console.WriteLine("Orientation - Portrait");
                    mCameraActivity._orientationDegrees = 0;
                }
                else if (orientation > 45 && orientation <= 135)
                {
                    Console.WriteLine("Orientation - Left");
                    mCameraActivity._orientationDegrees = 90;
                }
                else if (orientation > 135 && orientation <= 225)
                {
                    Console.WriteLine("Orientation - Upside down");
                    mCameraActivity._orientationDegrees = 180;
                }
                else if (orientation > 225 && orientation <= 315)
                {
                    Console.WriteLine("Orientation - Right");
                    mCameraActivity._orientationDegrees = 270;

                    var device = GeneralUtils.Device;
                    if (device.Contains("HWCLT", StringComparison.OrdinalIgnoreCase))
                    {
                        mCameraActivity._orientationDegrees += 90;
                    }
                }

                var manufacturer = GeneralUtils.Manufacturer;
                var device1 = GeneralUtils.Device;
                // For these two manufacturers every bucket is shifted by 90. For example, 100
                // becomes 90 + 90 = 180, and 300 becomes 360. The return skips the device-name
                // checks below.
                if ((manufacturer == GeneralUtils.DeviceManufacturer.Samsung) || 
                    (manufacturer == GeneralUtils.DeviceManufacturer.Sony))
                {
                    mCameraActivity._orientationDegrees += 90;
                    return;
                }

                // Device names containing any of these strings also get a 90-degree shift. The
                // checks use Contains, so a name that holds one of the shorter strings matches as
                // well.
                if (device1.Contains("OnePlus6", StringComparison.OrdinalIgnoreCase) 
                    || device1.Contains("OnePlus7Pro", StringComparison.OrdinalIgnoreCase) 
                    || device1.Contains("OnePlus7", StringComparison.OrdinalIgnoreCase) 
                    || device1.Contains("OnePlus7T", StringComparison.OrdinalIgnoreCase) 
                    || device1.Contains("Nord", StringComparison.OrdinalIgnoreCase) 
                    || device1.Contains("redfin", StringComparison.OrdinalIgnoreCase) 
                    || device1.Contains("HWEML", StringComparison.OrdinalIgnoreCase) 
                    || device1.Contains("ASUS_P028_1", StringComparison.OrdinalIgnoreCase) 
                    || device1.Contains("ASUS_P028_2", StringComparison.OrdinalIgnoreCase) 
                    || device1.Contains("HWKobe-Q", StringComparison.OrdinalIgnoreCase))
                {
                    mCameraActivity._orientationDegrees += 90;
                    return;
                }
                // This exact device name gets 270 added outside the first bucket. For example,
                // orientation 100 gives 90 + 270 = 360.
                if (device1.Equals("OnePlus2", StringComparison.OrdinalIgnoreCase) && orientation > 45)
                {
                    mCameraActivity._orientationDegrees += 270;
                    return;
                }
            }
        }

        /// <summary>
        /// Receives the camera events for the activity. It plays the shutter feedback and routes
        /// the picture bytes to one of the three outputs. Activity must be set before the camera
        /// starts, because every handler dereferences it.
        /// </summary>
        internal class CameraCallback : CameraView.Callback
        {
            public bool preview;
            public static bool TakeMultiple;
            /// <summary>
            /// The last upload Result. SaveImage sets it to null before each upload and leaves it
            /// null if the upload fails or returns no Data.
            /// </summary>
            public Result result;

            private MediaPlayer shutterPlayer;
            public bool ForEquipmentAdministration { get; set; }

            public Activity Activity { get; set; }

            public CameraCallback(MediaPlayer shutterPlayer) : base()
            {
                this.shutterPlayer = shutterPlayer;
            }

            public override void OnShutter(CameraView cameraView)
            {
                base.OnShutter(cameraView);
                StartShutterAnimation();
            }

            public override void OnPictureTaken(CameraView cameraView, byte[] data)
            {
                CameraViewActivity cameraViewActivity = Activity as CameraViewActivity;
                // Both extras have to be present, with a RequestCode of 0 or more. The raw bytes
                // are then written unchanged to the caller's imagePath and returned as
                // "ImagePath", with no rotation or upload.
                bool returnImage = Activity.Intent.GetBooleanExtra("return_image_for_request", false);
                int requestCode = Activity.Intent.GetIntExtra("RequestCode", -1);

                if (returnImage && requestCode > -1)
                {
                    string imagePath = Activity.Intent.GetStringExtra("imagePath");
                    System.IO.File.WriteAllBytes(imagePath, data);
                    var resultIntent = new Intent();
                    resultIntent.PutExtra("ImagePath", imagePath);
                    Activity.SetResult(Android.App.Result.Ok, resultIntent);
                    Activity.Finish();
                }
                else
                {
                    SaveImage(data);
                }
            }

            /// <summary>
            /// async void, so callers do not wait. The shutter view flashes for 200 ms while the
            /// click plays, and the sound plays only in Normal ringer mode.
            /// </summary>
            public async void StartShutterAnimation()
            {
                var activity = Activity as CameraViewActivity;
                activity.ShutterView.Visibility = ViewStates.Visible;

                var audioManager = (AudioManager)Activity.GetSystemService(Context.AudioService);
                shutterPlayer.SetVolume(audioManager.GetStreamVolume(Stream.Ring), audioManager.GetStreamVolume(Stream.Ring));

                var mode = audioManager.RingerMode;
                switch (mode)
                {
                    case RingerMode.Silent:
                        // Silent, do nothing
                        break;
                    case RingerMode.Normal:
                        shutterPlayer.Looping = false;
                        shutterPlayer.Start();
                        break;
                    case RingerMode.Vibrate:
                        // Vibrate, do nothing
                        break;
                }

                await Task.Delay(200);
                activity.ShutterView.Visibility = ViewStates.Gone;
            }

            public async void SaveImage(byte[] imageBytes)
            {
                // Documentation path: upload first, and keep and process the image locally only
                // after the server returns an id.
                if(!ForEquipmentAdministration)
                {
                    var now = DateTime.Now;
                    var img = imageBytes;
                    var cameraViewActivity = (CameraViewActivity)Activity;
                    var manufacturer = Build.Manufacturer;
                    // The rotation is taken when the picture arrives, not when it was framed, and
                    // a non-zero value marks the image for rotation.
                    var rotation = cameraViewActivity._orientationDegrees;
                    DocumentationImage image = new DocumentationImage()
                    {
                        Content = img,
                        Rotation = rotation,
                        Extension = "jpg",
                        DocumentationHeaderId = DocumentationModel.Current.CurrentDocId,
                        Type = "image",
                        Rotating = rotation != 0
                    };

                    result = null;
                    try
                    {
                        // The create call runs on a worker thread. Any exception counts as a
                        // failed upload, just like a null Data.
                        await System.Threading.Tasks.Task.Run(() =>
                        {
                            result = Helper.Current.DocumentationMediaCreate(image);
                        });
                    }
                    catch (Exception)
                    {
                        result = null;
                    }
                    if (result?.Data == null)
                        return;
                    image.Id = (int)result.Data;
                    // The bytes are dropped from the image object once they are on disk, and
                    // TempImagePath points to the copy that the processing queue works on.
                    image.Content = null;

                    var imageFilePath = System.IO.Path.Combine(Storage.GetStoragePath(false), Guid.NewGuid().ToString() + ".jpg");
                    System.IO.File.WriteAllBytes(imageFilePath, img);
                    img = null;
                    image.TempImagePath = imageFilePath;

                    // Only one queue is chosen: rotated images go to rotation, the others straight
                    // to compression.
                    if (rotation != 0)
                        ImageProcessUtil.EnqueueImageForRotation(image);
                    else
                        ImageProcessUtil.EnqueueImageForCompression(image);

                    // An optional second copy, named by tick count in the other storage folder and
                    // registered with the media scanner so galleries can see it. Any failure here
                    // is ignored and does not stop the flow.
                    if (SettingsHelper.Current.StoreImageLocal)
                    {
                        try
                        {
                            var filename = Storage.GetStoragePath(true) + System.DateTime.Now.Ticks + ".jpg";
                            using (var outStream = new System.IO.FileStream(filename, System.IO.FileMode.Create))
                            {
                                outStream.Write(imageBytes, 0, imageBytes.Length);
                            }

                            MediaScannerConnection.ScanFile(
                                context: cameraViewActivity,
                                paths: new[] { filename },
                                mimeTypes: new[] { "image/jpeg" },
                                callback: null);
                        }
                        catch (Exception ex)
                        {
                            // do nothing
                        }
                    }

                    // In single mode the upload result is returned and the activity closes. In
                    // multiple mode the camera stays open and result keeps the latest upload for
                    // back or close.
                    if (!TakeMultiple)
                    {
                        SetCameraAcitivityResult(result);
                        cameraViewActivity.Finish();
                    }
                }
                else
                {
                    // Equipment path: no upload and no activity result. The bytes are sent under
                    // "photo" to the viewing view model (awaited) and then to the creation view
                    // model.
                    var result = new ViewModelMessageController.ViewModelResult
                    {
                        Success = true
                    };
                    result.AddData("photo", imageBytes, true);

                    await ViewModelMessageController.TriggerAsyncCallback(typeof(EquipmentAdministrationViewingViewModel), EquipmentAdministrationViewingViewModel.ActionType.PhotoAdded, result);
                    ViewModelMessageController.TriggerCallback(typeof(EquipmentAdministrationCreationViewModel), EquipmentAdministrationCreationViewModel.ActionType.PhotoAdded, result);

                    if (!TakeMultiple)
                    {
                        Activity.Finish();
                    }
                }
            }

            /// <summary>
            /// result must not be null, because Success and Message are read from it; both callers
            /// check for this. The caller gets these values as the "Result" and "Message" extras
            /// with Result.Ok.
            /// </summary>
            public void SetCameraAcitivityResult(Result result)
            {
                GC.Collect();
                var intent = new Intent();
                intent.PutExtra("Result", result.Success);
                intent.PutExtra("Message", result.Message);
                Activity.SetResult(Android.App.Result.Ok, intent);
            }
        }
    }
}
