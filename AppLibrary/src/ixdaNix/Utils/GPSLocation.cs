/*
 * Tracks the device position as a lazily created singleton that listens to Android location
 * updates and keeps the latest latitude and longitude in GpsX and GpsY. StartLocationManager
 * initializes the LocationManager on first use, seeding the coordinates from a last known fix,
 * then registers this object for GPS and network updates. StopLocationManager unregisters and
 * discards the manager, so the next start initializes it again. Each update overwrites the
 * coordinates, sets LocationFound and raises NewCoordinatesReady. The DistanceTo overloads give
 * kilometres from the stored position or between two given points.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Android.Content;
using Android.Locations;
using Android.OS;

namespace ixdaNix.Utils
{
    public class GPSLocation : Java.Lang.Object, ILocationListener
    {
        #region Variables and Properties

        public System.Action NewCoordinatesReady;

        private LocationManager mLocationManager;
        private string mBestProvider;
        private string mGPSProvider;
        private string mNetworkProvider;
        private Location mLocationUser;
        private Location mLocationLocation;
        private Location mLastLocation;

        /// <summary>
        /// GpsX holds latitude and GpsY longitude; both are 0 until a fix is seen.
        /// </summary>
        public double GpsX { get; private set; }
        public double GpsY { get; private set; }
        public bool HasLocation
        {
            get
            {
                // Exactly 0,0 counts as no position, so a real fix at that point also reads as
                // missing.
                if (GpsX == 0 && GpsY == 0)
                    return false;

                return true;
            }
        }
        public bool LocationFound { get; private set; }

        private static GPSLocation cInstance;

        public static GPSLocation Instance
        {
            get
            {
                if (cInstance == null)
                    cInstance = new GPSLocation();

                return cInstance;
            }
        }

        private GPSLocation()
        {
            LocationFound = false;
            GpsX = 0;
            GpsY = 0;
        }

        #endregion

        #region methods

        private void InitializeLocationManager()
        {
            mLocationManager = (LocationManager)Android.App.Application.Context.GetSystemService(Context.LocationService);
            Criteria crit = new Criteria
            {
                Accuracy = Accuracy.Fine
            };
            // Only enabled providers that meet fine accuracy are returned, and the first of them
            // becomes the best provider.
            IList<string> acceptableLocationProviders = mLocationManager.GetProviders(crit, true);

            if (acceptableLocationProviders.Any())
            {
                mBestProvider = acceptableLocationProviders.First();
                mLocationUser = new Location(mBestProvider);
                mLocationLocation = new Location(mBestProvider);

                // GPS and network names are recorded only if enabled at this moment, and
                // StartLocationManager subscribes to just these two, not to mBestProvider.
                if (mLocationManager.IsProviderEnabled(LocationManager.GpsProvider))
                    mGPSProvider = LocationManager.GpsProvider;

                if (mLocationManager.IsProviderEnabled(LocationManager.NetworkProvider))
                    mNetworkProvider = LocationManager.NetworkProvider;

                // The last known fix is tried from the best provider, then GPS, then network,
                // stopping at the first non-null one, so coordinates can be filled before any
                // update arrives.
                mLastLocation = mLocationManager.GetLastKnownLocation(mBestProvider);
                if (mLastLocation == null && !string.IsNullOrEmpty(mGPSProvider))
                {
                    mLastLocation = mLocationManager.GetLastKnownLocation(mGPSProvider);                    
                }
                if (mLastLocation == null && !string.IsNullOrEmpty(mNetworkProvider))
                {
                    mLastLocation = mLocationManager.GetLastKnownLocation(mNetworkProvider);                    
                }
                if (mLastLocation != null)
                {
                    GpsX = mLastLocation.Latitude;
                    GpsY = mLastLocation.Longitude;

                    LocationFound = true;
                }

            }
            else
            {
                // With no provider, the Location objects stay null until DistanceTo creates them.
                mBestProvider = string.Empty;
            }
        }

        /// <summary>
        /// Reuses the two cached Location objects; Location.DistanceTo returns metres, so dividing
        /// by 1000 gives kilometres, e.g. 2500 m becomes 2.5.
        /// </summary>
        public float DistanceTo(double lat, double lon)
        {
            if (mLocationUser == null)
                mLocationUser = new Location(mBestProvider ?? string.Empty);
            if (mLocationLocation == null)
                mLocationLocation = new Location(mBestProvider ?? string.Empty);

            mLocationUser.Latitude = GpsX;
            mLocationUser.Longitude = GpsY;

            mLocationLocation.Latitude = lat;
            mLocationLocation.Longitude = lon;

            return (mLocationUser.DistanceTo(mLocationLocation) / 1000);
        }

        public float DistanceTo(double lat1, double lon1, double lat2, double lon2)
        {
            // Fresh Location objects are built on each call, so this overload leaves the stored
            // position untouched.
            Location l1 = new Location(mBestProvider);
            Location l2 = new Location(mBestProvider);

            l1.Latitude = lat1;
            l1.Longitude = lon1;

            l2.Latitude = lat2;
            l2.Longitude = lon2;

            return (l1.DistanceTo(l2) / 1000);
        }

        public void StartLocationManager()
        {
            if (mLocationManager == null)
                InitializeLocationManager();

            try
            {
                // Min time 0 and min distance 0 request every update the provider delivers. If
                // neither provider was enabled at initialization, nothing is registered until the
                // manager is stopped and started again.
                if (mGPSProvider != null)
                    mLocationManager.RequestLocationUpdates(mGPSProvider, 0, 0, this);

                if (mNetworkProvider != null)
                    mLocationManager.RequestLocationUpdates(mNetworkProvider, 0, 0, this);
            }
            catch (Exception ex)
            {
                Android.Util.Log.Debug("Location Manager error:", ex.Message + " - " + ex.StackTrace);
            }

        }

        public void StopLocationManager()
        {
            mLocationManager?.RemoveUpdates(this);
            // Clearing the manager makes the next start rerun InitializeLocationManager and so
            // re-check the providers.
            mLocationManager = null;
        }


        #endregion

        #region ILocationListener Members

        /// <summary>
        /// Android calls this for each registered provider, so GPS and network fixes interleave and
        /// the latest one wins.
        /// </summary>
        public void OnLocationChanged(Location location)
        {
            try
            {
                GpsX = location.Latitude;
                GpsY = location.Longitude;

                LocationFound = true;

                if (NewCoordinatesReady != null)
                    NewCoordinatesReady();
            }
            catch (Exception ex)
            {
                Android.Util.Log.Debug("Location Manager error:", ex.Message + " - " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Provider enable, disable and status callbacks are ignored.
        /// </summary>
        public void OnProviderDisabled(string provider)
        {
        }

        public void OnProviderEnabled(string provider)
        {
        }

        public void OnStatusChanged(string provider, Availability status, Bundle extras)
        {
        }

        #endregion


    }

}
