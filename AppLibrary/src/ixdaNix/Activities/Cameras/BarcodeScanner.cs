/*
 * Shows a back-camera preview, passes each frame to a barcode detector, and returns the first
 * decoded value to the calling activity as the "data" extra with Result.Ok. OnCreate builds the
 * detector and camera source and asks for camera permission if it is not held yet. The preview is
 * started from OnResume when permission is already granted, or from OnRequestPermissionsResult
 * once the user grants it. The activity is the detector's processor, so results arrive in
 * ReceiveDetections, which ends the activity through Search. OnPause stops the preview and
 * OnDestroy releases the camera source.
 */
using System;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Support.V4.App;
using Android.Support.V4.Content;
using Android.Gms.Vision;
using Android.Gms.Vision.Barcodes;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using Android.OS;
using AppLibrary.NewDesign;

namespace ixdaNix.Activities.Cameras
{
    [Activity (WindowSoftInputMode=SoftInput.AdjustResize | SoftInput.StateHidden)]
    public class BarcodeScanner : BaseActivity, Detector.IProcessor
    {
        int REQUEST_CODE_CAMERA = 1012;
        const string CAMERA_PERMISSION = Android.Manifest.Permission.Camera;

        CameraSource _cameraSource;
        CustomViews.CameraSourcePreview _preview;

        protected override void OnCreate (Bundle savedInstanceState)
        {
            base.OnCreate (savedInstanceState);
            SetContentView(Resource.Layout.barcode_activity_layout, QuestionResponseViewModel.Current.TextBarcodeTitle);
            SupportActionBar.SetDisplayHomeAsUpEnabled (true);

            _preview = FindViewById<CustomViews.CameraSourcePreview>(Resource.Id.preview);
            // Create detector
            var _barcodeDetector = new Android.Gms.Vision.Barcodes.BarcodeDetector.Builder(Android.App.Application.Context).Build();
            // Registering this activity as the processor routes every batch of detections to
            // ReceiveDetections below.
            _barcodeDetector.SetProcessor(this);

            _cameraSource = new CameraSource.Builder(Android.App.Application.Context, _barcodeDetector)            
                .SetFacing(CameraFacing.Back)
                .SetRequestedFps(15.0f)
                .SetAutoFocusEnabled(true)
                .Build();

            // Without permission the camera source is built but not started; starting waits for
            // OnRequestPermissionsResult.
            if(ContextCompat.CheckSelfPermission(this, CAMERA_PERMISSION) != Permission.Granted)
            {
                //Need permission
                ActivityCompat.RequestPermissions (this, new []{ CAMERA_PERMISSION }, REQUEST_CODE_CAMERA);
            }
        }

        protected override void OnResume ()
        {
            base.OnResume ();

            if (ContextCompat.CheckSelfPermission (this, CAMERA_PERMISSION) == Permission.Granted) 
			{
				StartCameraSource ();
            }
        }

        protected override void OnPause ()
        {
            base.OnPause ();

            if (ContextCompat.CheckSelfPermission (this, CAMERA_PERMISSION) == Permission.Granted) 
			{
                _preview.Stop ();
            }
        }

        protected override void OnDestroy ()
        {
            _cameraSource?.Release();
            base.OnDestroy ();
        }

        /// <summary>
        /// If starting the preview throws, the source is released and set to null, so OnDestroy's
        /// null-conditional Release does not release it a second time.
        /// </summary>
        void StartCameraSource()
        {
            try
            {
                _preview.Start(_cameraSource);
            }
            catch (System.Exception)
            {
                _cameraSource?.Release();
                _cameraSource = null;
            }
        }

        #region Detector.IProcessor implementation

        void Detector.IProcessor.ReceiveDetections (Detector.Detections detections)
        {
            var qrCodes = detections.DetectedItems;

            // When several barcodes are found in one frame, only the first is used.
            if (qrCodes != null && qrCodes.Size () > 0)
            {
                var qrCode = qrCodes.ValueAt (0).JavaCast<Barcode> ();

                Search (qrCode.DisplayValue);
            }
        }

        void Detector.IProcessor.Release ()
        {
        }

        #endregion

        /// <summary>
        /// Puts the code into the result intent under "data" and closes the scanner, so the caller
        /// reads it in its activity-result handling.
        /// </summary>
        void Search(string code)
        {
            Intent returnIntent = new Intent();
            returnIntent.PutExtra("data", code);
            SetResult(Result.Ok, returnIntent);
            Finish();
        }

        public override void OnRequestPermissionsResult (int requestCode, string[] permissions, [GeneratedEnum] Permission[] grantResults)
        {
            base.OnRequestPermissionsResult (requestCode, permissions, grantResults);

            // Only one permission is requested, so the first grant result decides whether the
            // preview starts.
            if(grantResults != null && grantResults.Count() > 0)
            {
                var grantResult = grantResults[0];

                if(grantResult == Permission.Granted)
                {
                    StartCameraSource();
                }
            }
            
        }

        /// <summary>
        /// Returning true without inflating anything leaves the menu empty, while the home-up arrow
        /// is still handled in OnOptionsItemSelected.
        /// </summary>
        public override bool OnCreateOptionsMenu (IMenu menu)
        {
            return true;
        }

        public override bool OnOptionsItemSelected (IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Android.Resource.Id.Home:
                    Finish ();
                    break;
            }
            return base.OnOptionsItemSelected (item);
        }
    }
}
