/*
 * Position of one flu report, held as latitude and longitude strings.
 */
namespace FluMapTracker.Models
{
    public class FluMap
    {
        public string Latitude { get; set; }

        public string Longitude { get; set; }
    }
}
