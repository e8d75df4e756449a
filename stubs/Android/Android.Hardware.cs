// Stand-in for the Android platform: Android.Hardware (the old camera API; the host has no camera).
using System.Collections.Generic;
using Android.Runtime;
using Android.Views;

namespace Android.Hardware
{
    public class Camera : Java.Lang.Object
    {
        Camera() { }

        public Parameters GetParameters() => new Parameters();
        public void SetParameters(Parameters @params) { }
        public void SetPreviewDisplay(ISurfaceHolder holder) { }
        public void StartPreview() { }
        public void StopPreview() { }
        public void AutoFocus(IAutoFocusCallback cb) { }

        public interface IAutoFocusCallback : IJavaObject
        {
            void OnAutoFocus(bool success, Camera camera);
        }

        public class Size : Java.Lang.Object
        {
            public Size(int width, int height) { Width = width; Height = height; }

            public int Width { get; set; }
            public int Height { get; set; }
        }

        public class Parameters : Java.Lang.Object
        {
            public const string FocusModeAuto = "auto";
            public const string FocusModeContinuousPicture = "continuous-picture";
            public const string FlashModeOn = "on";
            public const string FlashModeOff = "off";
            public const string FlashModeAuto = "auto";

            public string FlashMode { get; set; }
            public string FocusMode { get; set; }
            public IList<string> SupportedFocusModes { get; } = new List<string>();
            public IList<Size> SupportedPreviewSizes { get; } = new List<Size>();
            public IList<Size> SupportedPictureSizes { get; } = new List<Size>();
            public Size PictureSize { get; private set; }

            public void SetRotation(int rotation) { }
            public void SetPreviewSize(int width, int height) { }
            public void SetPictureSize(int width, int height) => PictureSize = new Size(width, height);
        }
    }
}
