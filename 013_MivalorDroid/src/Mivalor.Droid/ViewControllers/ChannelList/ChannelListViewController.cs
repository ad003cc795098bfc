/*
 * Holds one list of channels, tunemojis or tracks plus a header title until the fragment's view
 * exists, then hands them to a ChannelListView. One of the LoadAllChannels overloads must be
 * called before OnViewCreated, because that is where the stored data is pushed into the view built
 * in OnCreateView. OnCreateView also attaches a scroll listener that wraps the same view.
 */
using Android.OS;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using Bellalix.Models.Channels;
using Bellalix.Models.Server.AudioAsset.Music;
using Bellalix.Models.Server.TuneMojis;
using Mivalor.Droid.CustomControls.Helpers;
using Mivalor.Droid.Views.ChannelList;
using Mivalor.Logic.DataLogic;
using Mivalor.ViewControllers.ChannelList;
using System.Collections.Generic;

namespace Mivalor.Droid.ViewControllers.ChannelList
{
    public class ChannelListViewController : AnimationFragmentController, IChannelListViewController
    {
        View view;
        ChannelListView channelListView;
        ChannelListOnSCrollListener scrollListener;
        IDataManager dataManager;
        IEnumerable<Channel> channels;
        IEnumerable<TuneMoji> tunemojis;
        IEnumerable<Track> track;
        string headerTitle;

        public ChannelListViewController(IDataManager dataManager)
        {
            this.dataManager = dataManager;
        }

        /// <summary>
        /// Each overload only stores its collection and the title, and nothing reaches the view
        /// until OnViewCreated. If more than one overload is called, every collection is kept and
        /// the title from the last call wins.
        /// </summary>
        public void LoadAllChannels(IEnumerable<Channel> channels, string title)
        {
            this.channels = channels;
            this.headerTitle = title;
        }

        public void LoadAllChannels(IEnumerable<TuneMoji> tuneMojis, string title)
        {
            this.tunemojis = tuneMojis;
            this.headerTitle = title;
        }

        public void LoadAllChannels(IEnumerable<Track> track, string title)
        {
            this.track = track;
            this.headerTitle = title;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            view = inflater.Inflate(Resource.Layout.ChannelsListLayout, container, false);
            // The ChannelListView is created here, so OnViewCreated depends on this running first.
            this.channelListView = new ChannelListView(view, this.dataManager);
            this.scrollListener = new ChannelListOnSCrollListener(this.channelListView);
            this.channelListView.AddScrollListener(this.scrollListener);
            return view;
        }
        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            // Only one collection is shown, chosen in this order: tunemojis, then channels, then
            // tracks. For example, if both channels and tunemojis were loaded, only the tunemojis
            // appear.
            if (this.tunemojis != null)
            {
                this.channelListView.LoadAllTunimojis(this.tunemojis);
            }
            else if(this.channels != null)
            {
                this.channelListView.LoadAllChannels(this.channels);
            }
            else if(this.track != null)
            {
                this.channelListView.LoadAllTracks(this.track);
            }
            // The header title is set even when no collection was loaded, and is passed as null if
            // no load call happened.
            this.channelListView.SetHeaderTitle(this.headerTitle);
        }
    }
}
