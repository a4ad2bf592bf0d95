// Stand-in for the Plugin.Connectivity package: the device's connection state, which the host and
// the tests set. Connected unless set otherwise.
namespace Plugin.Connectivity
{
    public class CrossConnectivity
    {
        public static CrossConnectivity Current { get; } = new CrossConnectivity();

        public bool IsConnected { get; set; } = true;
    }
}
