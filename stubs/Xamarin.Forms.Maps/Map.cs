// Stand-in for the Xamarin.Forms.Maps package: the shared half of the map. Drawing it is the
// native renderer's part and is not rebuilt, so a move shows at once in VisibleRegion.
using System.Collections.Generic;

namespace Xamarin.Forms.Maps
{
    public struct Position
    {
        public Position(double latitude, double longitude)
        {
            Latitude = latitude;
            Longitude = longitude;
        }

        public double Latitude { get; }

        public double Longitude { get; }
    }

    public struct Distance
    {
        public double Meters { get; private set; }

        public static Distance FromMiles(double miles) => new Distance { Meters = miles * 1609.344 };
    }

    public class MapSpan
    {
        public Position Center { get; private set; }

        public Distance Radius { get; private set; }

        public static MapSpan FromCenterAndRadius(Position center, Distance radius) => new MapSpan { Center = center, Radius = radius };
    }

    /// <summary>
    /// Only Street exists here; the Xamarin.Forms.Maps enum also has Satellite and Hybrid.
    /// </summary>
    public enum MapType
    {
        Street
    }

    /// <summary>
    /// Xamarin.Forms.Maps also has SavedPin and SearchResult.
    /// </summary>
    public enum PinType
    {
        Generic,
        Place
    }

    public class Pin
    {
        public Position Position { get; set; }

        public PinType Type { get; set; }

        public string Label { get; set; }
    }

    public class Map : View
    {
        public Map()
        {
        }

        public Map(MapSpan region)
        {
            MoveToRegion(region);
        }

        public MapType MapType { get; set; }

        public bool IsShowingUser { get; set; }

        public IList<Pin> Pins { get; } = new List<Pin>();

        public MapSpan VisibleRegion { get; private set; }

        public void MoveToRegion(MapSpan mapSpan) => VisibleRegion = mapSpan;
    }
}
