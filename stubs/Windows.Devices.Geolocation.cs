// Stand-in for Windows.Devices.Geolocation, the location device. Each call takes the fix that a
// person gives in $WINRT_GEOLOCATION_FIX as "lat,lon[,alt[,accuracy]]", stamped with the time of
// the call; with none given, location is off and the call throws, as Windows denies access.
using System;
using System.Globalization;
using System.Threading.Tasks;
using Windows.Foundation;

namespace Windows.Devices.Geolocation
{
    public enum PositionSource { Cellular, Satellite, WiFi, IPAddress, Unknown }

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
                // Only a satellite fix carries an altitude.
                var coordinate = new Geocoordinate { Latitude = part(0).Value, Longitude = part(1).Value, Altitude = part(2) };
                coordinate.Accuracy = part(3) ?? DesiredAccuracyInMeters ?? 0;
                coordinate.PositionSource = coordinate.Altitude.HasValue ? PositionSource.Satellite : PositionSource.Unknown;
                coordinate.Timestamp = DateTimeOffset.Now;
                return new Geoposition { Coordinate = coordinate };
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
