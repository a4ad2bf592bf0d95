using Xamarin.Forms;

namespace FluMapTracker.CustomRenderers
{
    /// <summary>
    /// The shared half of a button that the platform renderers draw in the app's own style.
    /// </summary>
    public class CustomButton : Button
    {
    }
}
