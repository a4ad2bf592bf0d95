using Xamarin.Forms;

namespace FluMapTracker.CustomRenderers
{
    /// <summary>
    /// The shared half of the ad banner that the platform renderers fill from the ad service. The ad
    /// service is not rebuilt here, so the slot stays empty.
    /// </summary>
    public class AdControlView : View
    {
    }
}
