/*
 * Hosts a camera preview inside a ViewGroup. The constructor adds a SurfaceView child and
 * registers this object for its surface callbacks, and the PreviewCamera setter caches the
 * camera's supported preview sizes and requests layout. OnMeasure then picks _previewSize from
 * those sizes for the measured area, and OnLayout centers the SurfaceView at that aspect ratio.
 * SurfaceCreated attaches the camera to the surface, and SurfaceChanged chooses focus mode,
 * picture size (by MaxSize), preview size and rotation before starting the preview;
 * SurfaceDestroyed stops it. SwitchCamera repeats the attach and parameter steps for a new camera
 * using the sizes already chosen, and SetFlash changes only the flash mode.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Hardware;
using Android.OS;
using Android.Views;
using Android.Widget;
using Android.Util;
using Android.App;
using Android.Graphics;
using Camera = Android.Hardware.Camera;

namespace ixdaNix.Widgets
{
    /// <summary>
    /// SurfaceChanged and SwitchCamera read _previewSize.Width, so PreviewCamera must be set and a
    /// measure pass must have run before either is reached.
    /// </summary>
    public class CameraPreview : ViewGroup, ISurfaceHolderCallback
    {
        /// <summary>
        /// Set to true in SurfaceChanged when an auto or continuous-picture focus mode is supported
        /// and applied; nothing in this class sets it back to false.
        /// </summary>
        bool _autoFocusOn;
        public bool AutoFocusOn { get { return _autoFocusOn; } }
        /// <summary>
        /// When set, SurfaceChanged passes it to AutoFocus right after StartPreview, once per
        /// surface change.
        /// </summary>
        public Camera.IAutoFocusCallback AutoFocusCallback { get; set; }
        private readonly SurfaceView _surfaceView;
        private readonly ISurfaceHolder _holder;
        /// <summary>
        /// Cached by the PreviewCamera setter; while it is null, OnMeasure leaves _previewSize
        /// unchanged.
        /// </summary>
        private IList<Android.Hardware.Camera.Size> _supportedPreviewSizes;
        private Android.Hardware.Camera.Size _previewSize;
        private Android.Hardware.Camera.Size _pictureSize;
        public Android.Hardware.Camera.Size PictureSize { get { return _pictureSize; } }
        public Android.Hardware.Camera.Size PreviewSize { get { return _previewSize; } }
        /// <summary>
        /// The declared order is On, Off, Auto, which differs from TripleToggleButton.FlashMode, so
        /// convert between the two by name rather than by integer value.
        /// </summary>
        public enum FlashMode
        {
            On,
            Off,
            Auto
        }
        /// <summary>
        /// Read only in SurfaceChanged, so a new value takes effect at the next surface change; the
        /// default 0 goes to the switch's fallback branch there.
        /// </summary>
        int mMaxSize;
        public int MaxSize
        {
            get { return mMaxSize; }
            set { mMaxSize = value; }
        }
        Camera mCamera;
        public Camera PreviewCamera
        {
            get { return mCamera; }
            set
            {
                mCamera = value;
                if (mCamera != null)
                {
                    // SwitchCamera also goes through this setter, so the cached sizes always
                    // belong to the most recently assigned camera.
                    _supportedPreviewSizes = PreviewCamera.GetParameters().SupportedPreviewSizes;
                    RequestLayout();
                }
            }
        }
        /// <summary>
        /// The SurfaceView is the only child, which OnLayout relies on when it lays out
        /// GetChildAt(0); registering this object as the holder callback ties starting and stopping
        /// the preview to the surface's lifecycle.
        /// </summary>
        public CameraPreview(Context context, IAttributeSet att) : base(context, att)
        {
            _surfaceView = new SurfaceView(context);
            AddView(_surfaceView);
            _holder = _surfaceView.Holder;
            _holder.AddCallback(this);
            // PushBuffers is the surface type the legacy Camera API needed on old Android
            // versions; newer versions set it automatically and ignore this call.
            _holder.SetType(SurfaceType.PushBuffers);
        }

        /// <summary>
        /// Assigns the camera, which refreshes the supported preview sizes, points it at the
        /// existing surface, and applies the current rotation with the previously chosen
        /// _previewSize and _pictureSize. It does not call StartPreview. Any exception is written
        /// to the console and swallowed, whatever its type.
        /// </summary>
        public void SwitchCamera(Camera camera)
        {
            try
            {
                PreviewCamera = camera;
                camera.SetPreviewDisplay(_holder);
                RequestLayout();
                    Android.Hardware.Camera.Parameters parameters = camera.GetParameters();

                    // The context is cast to Activity to read the display rotation, so the view
                    // must live in an Activity. Each rotation maps to the same number of degrees,
                    // e.g. Rotation90 gives SetRotation(90), which sets the rotation recorded for
                    // captured pictures.
                    switch (((Activity)_surfaceView.Context).WindowManager.DefaultDisplay.Rotation)
                    {
                        case SurfaceOrientation.Rotation0:
                            parameters.SetRotation(0);
                            break;
                        case SurfaceOrientation.Rotation90:
                            parameters.SetRotation(90);
                            break;
                        case SurfaceOrientation.Rotation180:
                            parameters.SetRotation(180);
                            break;
                        case SurfaceOrientation.Rotation270:
                            parameters.SetRotation(270);
                            break;
                    }

                    parameters.SetPreviewSize(_previewSize.Width, _previewSize.Height);
                    parameters.SetPictureSize(_pictureSize.Width, _pictureSize.Height);
                    camera.SetParameters(parameters);
               
            }
            catch (Exception exception)
            {
                Console.WriteLine("IOException caused by setPreviewDisplay(): " + exception);
            }

        }
        /// <summary>
        /// Reads, edits and writes back the camera parameters. If mCamera is null or the camera
        /// rejects the mode, the exception is swallowed and nothing changes.
        /// </summary>
        public void SetFlash(FlashMode mode)
        {
            try
            {
                Camera.Parameters parameters = mCamera.GetParameters();


                switch (mode)
                {
                    case FlashMode.On:
                        {
                            parameters.FlashMode = Android.Hardware.Camera.Parameters.FlashModeOn;
                            break;
                        }
                    case FlashMode.Auto:
                        {
                            parameters.FlashMode = Android.Hardware.Camera.Parameters.FlashModeAuto;
                            break;
                        }
                    case FlashMode.Off:
                        {
                            parameters.FlashMode = Android.Hardware.Camera.Parameters.FlashModeOff;
                            break;
                        }
                    default:
                        break;
                }
                mCamera.SetParameters(parameters);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Takes whatever size the parent allows (ResolveSize against the suggested minimum), then
        /// picks the supported preview size that best fits that width and height.
        /// </summary>
        protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
        {
            var width = ResolveSize(SuggestedMinimumWidth, widthMeasureSpec);
            var height = ResolveSize(SuggestedMinimumHeight, heightMeasureSpec);
            SetMeasuredDimension(width, height);



            if (_supportedPreviewSizes != null)
            {
                _previewSize = GetOptimalPreviewSize(_supportedPreviewSizes, width, height);

            }
        }

        /// <summary>
        /// Sizes the child only when the frame has changed. If no preview size has been picked yet,
        /// the view's own size stands in as the ratio, so the child fills the view.
        /// </summary>
        protected override void OnLayout(bool changed, int l, int t, int r, int b)
        {
            if (changed && ChildCount > 0)
            {
                var child = GetChildAt(0);

                var width = r - l;
                var height = b - t;
                var previewWidth = width;
                var previewHeight = height;
                if (_previewSize != null)
                {
                    previewWidth = _previewSize.Width;
                    previewHeight = _previewSize.Height;
                }

                // Center the child SurfaceView within the parent.
                if (width * previewHeight > height * previewWidth)
                {
                    // The view is wider than the preview, so the child gets the full height and a
                    // width scaled to the preview ratio, centered horizontally; integer division
                    // truncates.
                    var scaledChildWidth = previewWidth * height / previewHeight;
                    child.Layout((width - scaledChildWidth) / 2, 0, (width + scaledChildWidth) / 2, height);
                }
                else
                {
                    // E.g. a 1080x1920 view with a 1920x1080 preview compares 1,166,400 with
                    // 3,686,400 and lands here: the height becomes 1080*1080/1920 = 607, laid out
                    // from 656 to 1263.
                    var scaledChildHeight = previewHeight * width / previewWidth;
                    child.Layout(0, (height - scaledChildHeight) / 2, width, (height + scaledChildHeight) / 2);
                }
            }
        }
        /// <summary>
        /// Attaches the camera to the new surface; the preview itself is started only in
        /// SurfaceChanged. Exceptions are logged and swallowed.
        /// </summary>
        public void SurfaceCreated(ISurfaceHolder holder)
        {
            try
            {
                if (PreviewCamera != null)
                {
                    PreviewCamera.SetPreviewDisplay(holder);

                }
            }
            catch (Exception exception)
            {
                Console.WriteLine("IOException caused by setPreviewDisplay(): " + exception);
            }
        }

        /// <summary>
        /// Stops the preview but does not release the camera.
        /// </summary>
        public void SurfaceDestroyed(ISurfaceHolder holder)
        {
            if (PreviewCamera != null)
            {
                PreviewCamera.StopPreview();

            }

        }
        /// <summary>
        /// Works in two passes. First, sizes whose width/height ratio is within tolerance of w/h
        /// compete on how close their height is to h. If none qualifies, all sizes compete on
        /// height alone. Ties keep the earlier size because the comparison is strict. E.g. for
        /// w=1920, h=1080 (ratio 1.778) with sizes 640x480, 1280x720 and 1920x1080: 640x480 (1.333)
        /// is skipped, 1280x720 differs by 360, and 1920x1080 differs by 0 and wins.
        /// </summary>
        private Android.Hardware.Camera.Size GetOptimalPreviewSize(IList<Android.Hardware.Camera.Size> sizes, int w, int h, double tolerance = 0.1)
        {

            // Computed before the null check; because the division is in double, an h of 0 yields
            // infinity or NaN rather than an exception.
            double targetRatio = (double)w / h;

            if (sizes == null)
                return null;

            Android.Hardware.Camera.Size optimalSize = null;
            var minDiff = Double.MaxValue;

            var targetHeight = h;

            foreach (Android.Hardware.Camera.Size size in sizes)
            {
                var ratio = (double)size.Width / size.Height;

                if (Math.Abs(ratio - targetRatio) > tolerance)
                    continue;
                if (Math.Abs(size.Height - targetHeight) < minDiff)
                {
                    optimalSize = size;
                    minDiff = Math.Abs(size.Height - targetHeight);
                }
            }

            // Fallback when no size matched the ratio: returns the size whose height is nearest h,
            // regardless of shape. The result is null only for an empty list.
            if (optimalSize == null)
            {
                minDiff = Double.MaxValue;
                foreach (Android.Hardware.Camera.Size size in sizes)
                {
                    if (Math.Abs(size.Height - targetHeight) < minDiff)
                    {
                        optimalSize = size;
                        minDiff = Math.Abs(size.Height - targetHeight);
                    }
                }
            }

            return optimalSize;

        }
        /// <summary>
        /// Applies all camera parameters in one SetParameters call and then starts the preview. The
        /// surface's w and h are used only to pick picture-size candidates.
        /// </summary>
        public void SurfaceChanged(ISurfaceHolder holder, Format format, int w, int h)
        {
            // Now that the size is known, set up the camera parameters and begin
            // the preview.

            if (PreviewCamera != null)
            {
                Android.Hardware.Camera.Parameters parameters = PreviewCamera.GetParameters();

                // On SDK 21 and above, plain auto focus is preferred over continuous-picture;
                // below 21 the order is reversed. If neither is supported, the camera keeps its
                // current focus mode.
                if ((int)Android.OS.Build.VERSION.SdkInt >= 21)
                {
                    if (parameters.SupportedFocusModes.Contains(Android.Hardware.Camera.Parameters.FocusModeAuto))
                    {
                        parameters.FocusMode = Android.Hardware.Camera.Parameters.FocusModeAuto;
                        _autoFocusOn = true;
                    }
                    else if (parameters.SupportedFocusModes.Contains(Android.Hardware.Camera.Parameters.FocusModeContinuousPicture))
                    {
                        parameters.FocusMode = Android.Hardware.Camera.Parameters.FocusModeContinuousPicture;
                        _autoFocusOn = true;
                    }
                }
                else
                {
                    if (parameters.SupportedFocusModes.Contains(Android.Hardware.Camera.Parameters.FocusModeContinuousPicture))
                    {
                        parameters.FocusMode = Android.Hardware.Camera.Parameters.FocusModeContinuousPicture;
                        _autoFocusOn = true;
                    }
                    else if (parameters.SupportedFocusModes.Contains(Android.Hardware.Camera.Parameters.FocusModeAuto))
                    {
                        parameters.FocusMode = Android.Hardware.Camera.Parameters.FocusModeAuto;
                        _autoFocusOn = true;
                    }
                }

                IList<Android.Hardware.Camera.Size> orderedSupportedSizes = PreviewCamera.GetParameters().SupportedPictureSizes
    .Where(x => Math.Abs(((double)x.Width / (double)x.Height) - ((double)w / (double)h)) < 0.0).OrderByDescending(x => x.Width).Take(3).ToList();
                // Each retry widens the allowed gap between a size's ratio and the surface's w/h,
                // first to 0.2 and then to 0.3, keeping the three widest matches in descending
                // width. E.g. on a 1920x1080 surface (1.778), a 4000x3000 size (1.333) differs by
                // 0.444 and is reachable only through the final fallback.
                if (orderedSupportedSizes.Count == 0)
                    orderedSupportedSizes = PreviewCamera.GetParameters().SupportedPictureSizes
    .Where(x => Math.Abs(((double)x.Width / (double)x.Height) - ((double)w / (double)h)) < 0.2).OrderByDescending(x => x.Width)
    .Take(3).ToList();
                if (orderedSupportedSizes.Count == 0)

                    orderedSupportedSizes = PreviewCamera.GetParameters().SupportedPictureSizes
                    .Where(x => Math.Abs(((double)x.Width / (double)x.Height) - ((double)w / (double)h)) < 0.3)

                    .OrderByDescending(x => x.Width)

                    .Take(3).ToList();
                // Last resort: the full supported list in the camera's own order, so the positions
                // used by the switch below no longer run from widest to narrowest.
                if (orderedSupportedSizes.Count == 0)

                    orderedSupportedSizes = PreviewCamera.GetParameters().SupportedPictureSizes;


                // MaxSize 600 takes the smallest of the candidates, 900 the middle one, and 1280
                // the widest. Any other value leaves _pictureSize as it was, or takes the camera's
                // current picture size if none was chosen yet.
                switch (mMaxSize)
                {
                    case 600:
                        {
                            _pictureSize = orderedSupportedSizes[orderedSupportedSizes.Count - 1];
                            break;
                        }
                    case 900:
                        {
                            // With two candidates, Count / 2 is 1, the narrower one; with a single
                            // candidate, all three cases take it.
                            _pictureSize = orderedSupportedSizes[orderedSupportedSizes.Count / 2];
                            break;
                        }
                    case 1280:
                        {
                            _pictureSize = orderedSupportedSizes[0];
                            break;
                        }
                    default:
                        // Keeps a size chosen on an earlier surface change; only on the first pass
                        // is the camera's current picture size copied.
                        if (_pictureSize == null)
                            _pictureSize = parameters.PictureSize;
                        break;
                }
                // The target is the current _previewSize itself, which OnMeasure must already have
                // set.
                _previewSize = GetOptimalPreviewSize(_supportedPreviewSizes, _previewSize.Width, _previewSize.Height);
                try {
                    parameters.SetPreviewSize(_previewSize.Width, _previewSize.Height);
                }
                catch { 
                    // If SetPreviewSize throws, the fit is retried with a 0.2 ratio tolerance; an
                    // exception from this second attempt is not caught.
                    _previewSize = GetOptimalPreviewSize(_supportedPreviewSizes, _previewSize.Width, _previewSize.Height, 0.2);
                    parameters.SetPreviewSize(_previewSize.Width, _previewSize.Height);
                
                }
                parameters.SetPictureSize(_pictureSize.Width, _pictureSize.Height);

                // Important: Call startPreview() to start updating the preview
                // surface. Preview must be started before you can take a picture.
                RequestLayout();

                // Uses the same rotation mapping as SwitchCamera. It runs before SetParameters so
                // the captured picture's rotation matches the display at this surface change.
                switch (((Activity)_surfaceView.Context).WindowManager.DefaultDisplay.Rotation)
                {
                    case SurfaceOrientation.Rotation0:
                        parameters.SetRotation(0);
                        break;
                    case SurfaceOrientation.Rotation90:
                        parameters.SetRotation(90);
                        break;
                    case SurfaceOrientation.Rotation180:
                        parameters.SetRotation(180);
                        break;
                    case SurfaceOrientation.Rotation270:
                        parameters.SetRotation(270);
                        break;
                }

                PreviewCamera.SetParameters(parameters);
                // StartPreview follows SetParameters so the preview runs at the chosen sizes and
                // focus mode; AutoFocus is valid only once the preview is running.
                PreviewCamera.StartPreview();

                if (AutoFocusCallback != null)
                    PreviewCamera.AutoFocus(AutoFocusCallback);
            }
        }
    }
}
