// Stand-in for Com.Google.Android.Cameraview (the Xamarin binding of google/cameraview): CameraView shows the camera's
// preview and takes pictures. The host has no camera: Start opens it, TakePicture hands the callbacks (on the UI thread)
// the shutter and then the picture, which is CameraView.Picture (the host may set it; by default an 8x8 grey JPEG).
// There is no zoom on the host (MaxZoom 1).
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Util;
using Android.Widget;

namespace Com.Google.Android.Cameraview
{
    public class AspectRatio : Java.Lang.Object
    {
        AspectRatio(int x, int y) { X = x; Y = y; }

        public int X { get; }
        public int Y { get; }

        public static AspectRatio Of(int x, int y) => new AspectRatio(x, y);
    }

    public class CameraView : FrameLayout
    {
        readonly List<Callback> callbacks = new List<Callback>();

        public CameraView(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public enum CameraType { Camera1, Camera2 }

        public static CameraType Type { get; set; } = CameraType.Camera2;

        public static byte[] Picture { get; set; } = Convert.FromBase64String("/9j/2wBDAAEBAQEBAQEBAQEBAQEBAQEBAQEBAQEBAQEBAQEBAQEBAQEBAQEBAQEBAQEBAQEBAQEBAQEBAQEBAQEBAQEBAQH/wAALCAAIAAgBAREA/8QAFAABAAAAAAAAAAAAAAAAAAAAAP/EABQQAQAAAAAAAAAAAAAAAAAAAAD/2gAIAQEAAD8AP//Z");

        public int Flash { get; set; }
        public int Facing { get; set; }
        public AspectRatio AspectRatio { get; set; }
        public float Zoom { get; set; } = 1f;
        public float MaxZoom => 1f;
        public bool IsCameraOpened { get; private set; }

        public void Start() => IsCameraOpened = true;

        public void Stop() => IsCameraOpened = false;

        public void AddCallback(Callback callback) => callbacks.Add(callback);

        public void RemoveCallback(Callback callback) => callbacks.Remove(callback);

        public void TakePicture()
        {
            Post(() =>
            {
                var data = (byte[])Picture.Clone();
                foreach (var callback in callbacks.ToList())
                    callback.OnShutter(this);
                foreach (var callback in callbacks.ToList())
                    callback.OnPictureTaken(this, data);
            });
        }

        public abstract class Callback : Java.Lang.Object
        {
            public virtual void OnShutter(CameraView cameraView) { }

            public virtual void OnPictureTaken(CameraView cameraView, byte[] data) { }
        }
    }
}
