// Stand-in for the Xamarin.Essentials package: Geolocation. The device stand-in sets where the
// phone is (CurrentPosition); with none set there is no fix and the answers are null, as on a phone
// without GPS. The last position handed out is the last known one.
using System;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public class Location
    {
        public Location()
        {
        }

        public Location(double latitude, double longitude)
        {
            Latitude = latitude;
            Longitude = longitude;
        }

        public double Latitude { get; set; }
        public double Longitude { get; set; }
        public double? Accuracy { get; set; }
    }

    public enum GeolocationAccuracy
    {
        Default = 0,
        Lowest = 1,
        Low = 2,
        Medium = 3,
        High = 4,
        Best = 5,
    }

    public class GeolocationRequest
    {
        public GeolocationRequest(GeolocationAccuracy accuracy)
        {
            DesiredAccuracy = accuracy;
        }

        public GeolocationAccuracy DesiredAccuracy { get; set; }
    }

    public static class Geolocation
    {
        private static Location _lastKnown;

        /// <summary>Where the device is; set by the device stand-in (null: no fix).</summary>
        public static Location CurrentPosition { get; set; }

        public static Task<Location> GetLastKnownLocationAsync() => Task.FromResult(Copy(_lastKnown));

        public static Task<Location> GetLocationAsync() => GetLocationAsync(null);

        public static Task<Location> GetLocationAsync(GeolocationRequest request)
        {
            var position = CurrentPosition;
            if (position == null)
                return Task.FromResult<Location>(null);
            _lastKnown = new Location(position.Latitude, position.Longitude) { Accuracy = position.Accuracy };
            return Task.FromResult(Copy(_lastKnown));
        }

        private static Location Copy(Location l) => l == null ? null
            : new Location(l.Latitude, l.Longitude) { Accuracy = l.Accuracy };
    }
}
