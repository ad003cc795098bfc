/*
 * A base fragment whose transition animations run with its view on a hardware layer, switched back
 * to no layer when the animation ends.
 */
using Android.Support.V4.App;
using Android.Views;
using Android.Views.Animations;

namespace Mivalor.Droid.CustomControls.Helpers
{
    public abstract class AnimationFragmentController : Fragment
    {
        public override Animation OnCreateAnimation(int transit, bool enter, int nextAnim)
        {
            // Zero means no animation resource was given, so the default handling applies.
            if (nextAnim == 0)
            {
                return base.OnCreateAnimation(transit, enter, nextAnim);
            }
            var animation = AnimationUtils.LoadAnimation(Activity, nextAnim);
            View?.SetLayerType(LayerType.Hardware, null);
            animation.AnimationEnd += (sender, e) => View?.SetLayerType(LayerType.None, null);
            return animation;
        }
    }
}
