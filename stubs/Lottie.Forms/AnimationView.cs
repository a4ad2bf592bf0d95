// Stand-in for the Lottie.Forms package: the shared half of the animation view. Playing the
// animation is the native renderer's part and is not rebuilt.
using Xamarin.Forms;

namespace Lottie.Forms
{
    public class AnimationView : View
    {
        public string Animation { get; set; }

        public bool AutoPlay { get; set; }

        public bool Loop { get; set; }
    }
}
