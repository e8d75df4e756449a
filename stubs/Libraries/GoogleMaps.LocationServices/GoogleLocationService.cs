// Stand-in for GoogleMaps.LocationServices (a geocoding client of Google's web API). Nothing leaves this
// machine, so no address can be looked up: GetLatLongFromAddress fails as the library does when the request fails.
using System.Net;

namespace GoogleMaps.LocationServices
{
    public class AddressData
    {
        public string Address { get; set; }
        public string City { get; set; }
        public string Zip { get; set; }
    }

    public class MapPoint
    {
        public double Latitude { get; set; }
        public double Longitude { get; set; }
    }

    public class GoogleLocationService
    {
        public GoogleLocationService(string apiKey) { }

        public MapPoint GetLatLongFromAddress(AddressData address)
        {
            throw new WebException("Geocoding is not reachable from this machine", WebExceptionStatus.NameResolutionFailure);
        }
    }
}
