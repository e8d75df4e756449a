// Stand-in for the Android platform: Android.Locations. The host has the gps and network providers switched on
// but no fix until one is set with SetLocation, which is sent to the listeners as a device would.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.OS;
using Android.Runtime;

namespace Android.Locations
{
    public enum Accuracy { Fine = 1 }

    public enum Availability { OutOfService = 0, TemporarilyUnavailable = 1, Available = 2 }

    public class Criteria : Java.Lang.Object
    {
        public Accuracy Accuracy { get; set; }
    }

    public class Location : Java.Lang.Object
    {
        public Location(string provider) { Provider = provider; }

        public string Provider { get; }
        public double Latitude { get; set; }
        public double Longitude { get; set; }

        /// <summary>Metres along the great circle.</summary>
        public float DistanceTo(Location dest)
        {
            double rad = Math.PI / 180, dLat = (dest.Latitude - Latitude) * rad, dLon = (dest.Longitude - Longitude) * rad;
            var a = Math.Pow(Math.Sin(dLat / 2), 2) + Math.Cos(Latitude * rad) * Math.Cos(dest.Latitude * rad) * Math.Pow(Math.Sin(dLon / 2), 2);
            return (float)(2 * 6371008.8 * Math.Asin(Math.Min(1, Math.Sqrt(a))));
        }
    }

    public interface ILocationListener : IJavaObject
    {
        void OnLocationChanged(Location location);
        void OnProviderDisabled(string provider);
        void OnProviderEnabled(string provider);
        void OnStatusChanged(string provider, Availability status, Bundle extras);
    }

    public class LocationManager : Java.Lang.Object
    {
        public const string GpsProvider = "gps";
        public const string NetworkProvider = "network";

        readonly Dictionary<string, Location> lastKnown = new Dictionary<string, Location>();
        readonly List<(string Provider, ILocationListener Listener)> listeners = new List<(string, ILocationListener)>();

        public IList<string> GetProviders(Criteria criteria, bool enabledOnly) => new List<string> { GpsProvider, NetworkProvider };

        public bool IsProviderEnabled(string provider) => provider == GpsProvider || provider == NetworkProvider;

        public Location GetLastKnownLocation(string provider)
        {
            lock (listeners)
                return lastKnown.TryGetValue(provider, out var location) ? location : null;
        }

        public void RequestLocationUpdates(string provider, long minTime, float minDistance, ILocationListener listener)
        {
            lock (listeners)
                listeners.Add((provider, listener));
        }

        public void RemoveUpdates(ILocationListener listener)
        {
            lock (listeners)
                listeners.RemoveAll(l => l.Listener == listener);
        }

        /// <summary>For the host: a fix from the gps provider.</summary>
        public void SetLocation(double latitude, double longitude)
        {
            var location = new Location(GpsProvider) { Latitude = latitude, Longitude = longitude };
            List<ILocationListener> targets;
            lock (listeners)
            {
                lastKnown[GpsProvider] = location;
                targets = listeners.Where(l => l.Provider == GpsProvider).Select(l => l.Listener).ToList();
            }
            foreach (var listener in targets)
                listener.OnLocationChanged(location);
        }
    }
}
