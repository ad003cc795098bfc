/*
 * Adds nothing to MyChannelsView; its constructor just hands the given Android view to the base
 * constructor.
 */
using Android.Views;
using Mivalor.Droid.Views.MyChannels;

namespace SelvaVik.Droid.Views.MyChannels
{
    public class MyChannelSelvaVikView : MyChannelsView
    {
        public MyChannelSelvaVikView(View view) : base(view)
        {
        }
    }
}
