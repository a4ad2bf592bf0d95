// Stand-in for the Plugin.Geolocator package: the device's position, which the host and the tests
// set. Null when the device has no fix.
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

        public Task<Position> GetPositionAsync() => Task.FromResult(Fix);
    }
}
