// Stand-in for the Windows Runtime's Windows.Devices.Geolocation: the location device. Its fix is
// given from outside at each call, in the environment variable WINRT_GEOLOCATION_FIX as
// "lat,lon[,alt[,accuracy]]" (invariant culture), and stamped with the time of the call. With no
// fix given, location is off and GetGeopositionAsync throws, as Windows does when access is denied.
using System;
using System.Globalization;
using System.Threading.Tasks;
using Windows.Foundation;

namespace Windows.Devices.Geolocation
{
    public enum PositionSource
    {
        Cellular = 0,
        Satellite = 1,
        WiFi = 2,
        IPAddress = 3,
        Unknown = 4
    }

    public sealed class Geolocator
    {
        public uint? DesiredAccuracyInMeters { get; set; }

        public IAsyncOperation<Geoposition> GetGeopositionAsync(TimeSpan maximumAge, TimeSpan timeout)
        {
            var fix = Environment.GetEnvironmentVariable("WINRT_GEOLOCATION_FIX");
            return Task.Run(() =>
            {
                if (string.IsNullOrWhiteSpace(fix))
                {
                    throw new UnauthorizedAccessException("Location is turned off.");
                }
                var parts = fix.Split(',');
                Func<int, double?> part = i => i < parts.Length ? double.Parse(parts[i], CultureInfo.InvariantCulture) : (double?)null;
                // Only a satellite fix carries an altitude; without one given, the source is unknown.
                var altitude = part(2);
                return new Geoposition
                {
                    Coordinate = new Geocoordinate
                    {
                        Latitude = part(0).Value,
                        Longitude = part(1).Value,
                        Altitude = altitude,
                        Accuracy = part(3) ?? DesiredAccuracyInMeters ?? 0,
                        PositionSource = altitude.HasValue ? PositionSource.Satellite : PositionSource.Unknown,
                        Timestamp = DateTimeOffset.Now
                    }
                };
            }).AsAsyncOperation();
        }
    }

    public sealed class Geoposition
    {
        public Geocoordinate Coordinate { get; internal set; }
    }

    public sealed class Geocoordinate
    {
        public double Latitude { get; internal set; }
        public double Longitude { get; internal set; }
        public double? Altitude { get; internal set; }
        public double Accuracy { get; internal set; }
        public PositionSource PositionSource { get; internal set; }
        public DateTimeOffset Timestamp { get; internal set; }
    }
}
