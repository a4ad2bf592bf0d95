// Stand-in for the Plugin.Geolocator package: the device's position, which the host and the tests
// set. Null when the device has no fix; Failure, when set, is thrown instead.
using System;
using System.Threading.Tasks;
using Plugin.Geolocator.Abstractions;

namespace Plugin.Geolocator.Abstractions
{
    public class Position
    {
        public double Latitude { get; set; }

        public double Longitude { get; set; }
    }
}

namespace Plugin.Geolocator
{
    public class CrossGeolocator
    {
        public static CrossGeolocator Current { get; } = new CrossGeolocator();

        public Position Fix { get; set; }

        public Exception Failure { get; set; }

        public Task<Position> GetPositionAsync() => Failure == null ? Task.FromResult(Fix) : Task.FromException<Position>(Failure);
    }
}
