// Stand-in for Google Play services (Xamarin.GooglePlayServices.Vision and .Maps): Android.Gms.Vision(.Barcodes) and
// Android.Gms.Maps(.Model). The host has no camera: BarcodeDetector.Scan hands a code to the detectors whose camera runs.
// Maps draw nothing; GoogleMap.Markers are kept and the host taps one with ClickMarker.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Util;
using Android.Views;

namespace Android.Gms.Vision
{
    public abstract class Detector : Java.Lang.Object
    {
        internal IProcessor Processor;
        internal bool Running;

        public void SetProcessor(IProcessor processor) => Processor = processor;

        public void Release() { Processor?.Release(); Processor = null; }

        public interface IProcessor : IJavaObject
        {
            void ReceiveDetections(Detections detections);
            void Release();
        }

        public class Detections : Java.Lang.Object
        {
            internal Detections(SparseArray items) { DetectedItems = items; }

            public SparseArray DetectedItems { get; }
        }
    }

    public enum CameraFacing { Back = 0, Front = 1 }

    public class CameraSource : Java.Lang.Object
    {
        readonly Detector detector;

        CameraSource(Detector detector) { this.detector = detector; }

        /// <summary>
        /// The surface holder is ignored. Starting only marks the detector as running, so that Scan
        /// reaches it.
        /// </summary>
        public CameraSource Start(ISurfaceHolder surfaceHolder) { detector.Running = true; return this; }

        public void Stop() => detector.Running = false;

        public void Release() { Stop(); detector.Release(); }

        public class Builder : Java.Lang.Object
        {
            readonly Detector detector;

            public Builder(Context context, Detector detector) { this.detector = detector; }

            /// <summary>
            /// Facing, frame rate and autofocus settings are all ignored in this stub.
            /// </summary>
            public Builder SetFacing(CameraFacing facing) => this;
            public Builder SetRequestedFps(float fps) => this;
            public Builder SetAutoFocusEnabled(bool autoFocusEnabled) => this;
            public CameraSource Build() => new CameraSource(detector);
        }
    }
}

namespace Android.Gms.Vision.Barcodes
{
    public class Barcode : Java.Lang.Object
    {
        public string DisplayValue { get; set; }
        public string RawValue { get; set; }
    }

    public class BarcodeDetector : Detector
    {
        static readonly List<BarcodeDetector> all = new List<BarcodeDetector>();

        BarcodeDetector() { lock (all) all.Add(this); }

        public static bool Scan(string text)
        {
            List<BarcodeDetector> running;
            lock (all) running = all.Where(d => d.Running && d.Processor != null).ToList();
            foreach (var d in running)
            {
                var items = new SparseArray();
                items.Put(0, new Barcode { DisplayValue = text, RawValue = text });
                d.Processor.ReceiveDetections(new Detections(items));
            }
            return running.Count > 0;
        }

        public class Builder : Java.Lang.Object
        {
            public Builder(Context context) { }

            public BarcodeDetector Build() => new BarcodeDetector();
        }
    }

    [Flags]
    public enum BarcodeFormat { AllFormats = 0, QrCode = 256 }
}

namespace Android.Gms.Maps
{
    using Android.Gms.Maps.Model;

    public interface IOnMapReadyCallback : IJavaObject
    {
        void OnMapReady(GoogleMap googleMap);
    }

    public class MapFragment : App.Fragment
    {
        readonly GoogleMap map = new GoogleMap();
        readonly List<IOnMapReadyCallback> waiting = new List<IOnMapReadyCallback>();

        /// <summary>The map it shows, for the host to tap its pins.</summary>
        public GoogleMap Map => map;

        public void GetMapAsync(IOnMapReadyCallback callback)
        {
            if (IsAdded) OS.Looper.MainLooper.Post(() => callback.OnMapReady(map));
            else waiting.Add(callback);
        }

        public override void OnActivityCreated(OS.Bundle savedInstanceState)
        {
            foreach (var c in waiting) c.OnMapReady(map);
            waiting.Clear();
        }
    }

    public sealed class GoogleMap : Java.Lang.Object
    {
        internal GoogleMap() { }

        public List<Marker> Markers { get; } = new List<Marker>();
        public bool MyLocationEnabled { get; set; }
        public Projection Projection { get; } = new Projection();
        IOnMarkerClickListener markerClick;

        public Marker AddMarker(MarkerOptions options)
        {
            var marker = new Marker(options);
            Markers.Add(marker);
            return marker;
        }

        public void Clear() => Markers.Clear();

        public void AnimateCamera(CameraUpdate update) { }

        public void SetOnMarkerClickListener(IOnMarkerClickListener listener) => markerClick = listener;

        public void SetOnMapLoadedCallback(IOnMapLoadedCallback callback) { if (callback != null) OS.Looper.MainLooper.Post(callback.OnMapLoaded); }

        public bool ClickMarker(Marker marker) => markerClick?.OnMarkerClick(marker) ?? false;

        public interface IOnMapLoadedCallback : IJavaObject
        {
            void OnMapLoaded();
        }

        public interface IOnMarkerClickListener : IJavaObject
        {
            bool OnMarkerClick(Marker marker);
        }
    }

    public sealed class Projection : Java.Lang.Object
    {
        /// <summary>
        /// The point depends only on the coordinates scaled by 10000, with latitude negated. The
        /// camera and view size play no part, unlike Maps, whose projection follows the visible
        /// map.
        /// </summary>
        public Point ToScreenLocation(LatLng location) => new Point((int)(location.Longitude * 10000), (int)(-location.Latitude * 10000));
    }

    public sealed class CameraUpdate : Java.Lang.Object
    {
        internal CameraUpdate() { }
    }

    public static class CameraUpdateFactory
    {
        /// <summary>
        /// The bounds and padding are ignored, and AnimateCamera does nothing with the result.
        /// </summary>
        public static CameraUpdate NewLatLngBounds(LatLngBounds bounds, int padding) => new CameraUpdate();

    }
}

namespace Android.Gms.Maps.Model
{
    public sealed class LatLng : Java.Lang.Object
    {
        public LatLng(double latitude, double longitude) { Latitude = latitude; Longitude = longitude; }

        public double Latitude { get; }
        public double Longitude { get; }
    }

    public sealed class LatLngBounds : Java.Lang.Object
    {
        LatLngBounds(LatLng southwest, LatLng northeast) { Southwest = southwest; Northeast = northeast; }

        public LatLng Southwest { get; }
        public LatLng Northeast { get; }

        public sealed class Builder : Java.Lang.Object
        {
            readonly List<LatLng> points = new List<LatLng>();

            public Builder Include(LatLng point) { points.Add(point); return this; }

            public LatLngBounds Build()
            {
                if (points.Count == 0) throw new Java.Lang.IllegalStateException("no included points");
                return new LatLngBounds(new LatLng(points.Min(p => p.Latitude), points.Min(p => p.Longitude)), new LatLng(points.Max(p => p.Latitude), points.Max(p => p.Longitude)));
            }
        }
    }

    public class MarkerOptions : Java.Lang.Object
    {
        public LatLng Position { get; private set; }
        public string Title { get; private set; }
        public string Snippet { get; private set; }
        public BitmapDescriptor Icon { get; private set; }

        public MarkerOptions SetPosition(LatLng latlng) { Position = latlng; return this; }
        public MarkerOptions SetTitle(string title) { Title = title; return this; }
        public MarkerOptions SetSnippet(string snippet) { Snippet = snippet; return this; }
        public MarkerOptions SetIcon(BitmapDescriptor icon) { Icon = icon; return this; }
    }

    public sealed class Marker : Java.Lang.Object
    {
        /// <summary>
        /// The icon from the options is dropped, and a marker keeps only its position, title and
        /// snippet.
        /// </summary>
        internal Marker(MarkerOptions options) { Position = options.Position; Title = options.Title; Snippet = options.Snippet; }

        public LatLng Position { get; }
        public string Title { get; }
        public string Snippet { get; }
    }

    public sealed class BitmapDescriptor : Java.Lang.Object
    {
        internal BitmapDescriptor() { }
    }

    public static class BitmapDescriptorFactory
    {
        /// <summary>
        /// The bitmap is ignored, and every descriptor is empty in this stub.
        /// </summary>
        public static BitmapDescriptor FromBitmap(Bitmap image) => new BitmapDescriptor();
    }
}
