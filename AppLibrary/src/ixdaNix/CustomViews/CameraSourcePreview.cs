/*
 * Starts the CameraSource only once both Start has been called and the SurfaceView's surface
 * exists, whichever comes last, so the source is never given a holder without a surface. After
 * starting, the request flag is cleared, so a surface that is recreated does not restart the
 * camera until Start is called again.
 */
using Android.Content;
using Android.Gms.Vision;
using Android.Graphics;
using Android.Util;
using Android.Views;

namespace ixdaNix.CustomViews
{
    /// <summary>
    /// Shows the preview of a barcode CameraSource; the source starts once the surface exists.
    /// </summary>
    public class CameraSourcePreview : ViewGroup, ISurfaceHolderCallback
    {
        readonly SurfaceView _surfaceView;
        CameraSource _cameraSource;
        bool _startRequested;
        bool _surfaceAvailable;

        public CameraSourcePreview(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            _surfaceView = new SurfaceView(context);
            _surfaceView.Holder.AddCallback(this);
            AddView(_surfaceView);
        }

        public void Start(CameraSource cameraSource)
        {
            _cameraSource = cameraSource;
            _startRequested = true;
            StartIfReady();
        }

        public void Stop()
        {
            _cameraSource?.Stop();
        }

        void StartIfReady()
        {
            if (_startRequested && _surfaceAvailable)
            {
                _cameraSource.Start(_surfaceView.Holder);
                // Clearing the request makes a later SurfaceCreated do nothing.
                _startRequested = false;
            }
        }

        public void SurfaceCreated(ISurfaceHolder holder)
        {
            _surfaceAvailable = true;
            StartIfReady();
        }

        public void SurfaceDestroyed(ISurfaceHolder holder)
        {
            // Only the flag changes here; stopping the source is left to Stop.
            _surfaceAvailable = false;
        }

        public void SurfaceChanged(ISurfaceHolder holder, Format format, int width, int height)
        {
        }

        protected override void OnLayout(bool changed, int left, int top, int right, int bottom)
        {
            // The surface fills the whole view, sized from the view's own bounds: left 10 and
            // right 110 give a width of 100.
            _surfaceView.Layout(0, 0, right - left, bottom - top);
        }
    }
}
