/*
 * Defines one compile-time constant string holding a flu report API address.
 */
namespace FluMapTracker
{
    public class Constant
    {
        public const string BaseUrl = "http://api.flutrack.org/?time=7";
    }
}
