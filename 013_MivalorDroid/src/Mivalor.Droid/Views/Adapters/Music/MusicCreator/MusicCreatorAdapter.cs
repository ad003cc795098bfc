/*
 * Lists the user's playlists so that one track can be added to one of them, optionally with a
 * "create playlist" tile in front. When canCreatePlaylist is set, position 0 is the tile and every
 * later position maps to the playlist one index lower. ItemCount, GetItemViewType,
 * OnBindViewHolder and OnClick all apply that same offset. Each row is a MyChannelsViewHolder
 * whose click callback calls OnClick. Choosing a playlist asks the music manager to add the track,
 * and choosing the tile opens the create-playlist screen with the track id and image URL.
 */
namespace Mivalor.Droid.Views.Adapters.Music.MusicCreator
{
    using Android.Content;
    using Android.Support.V7.Widget;
    using Android.Views;
    using Android.Widget;
    using Mivalor.Droid.Factory;
    using Mivalor.Logic.Music;
    using Mivalor.ViewControllers;
    using System;
    using System.Collections.Generic;
	using Bellalix.Models.Channels;
	using Mivalor.Droid.Views.MyChannels.ViewHolders;
	using Bellalix.Utils.Tools;
	using XLabs.Ioc;
	using Mivalor.Factory;
	using Android.Graphics;
	using Mivalor.Logic.DataLogic;
	using Mivalor.Droid.ViewControllers.MyChannels;
	using Mivalor.ViewControllers.MyChannels;
    using Mivalor.Logic.Factories;

    public class MusicCreatorAdapter : RecyclerView.Adapter
    {
        IList<Channel> myPlaylist;
        readonly IMusicManager musicManager;
        string trackId;
        string imageUrl;
        /// <summary>
        /// When true, all adapter positions are shifted by one to make room for the tile at
        /// position 0.
        /// </summary>
        bool canCreatePlaylist;

        public MusicCreatorAdapter(IList<Channel> myPlaylist, IMusicManager musicManager, string trackId, string imageUrl, bool canCreatePlaylist)
        {
            this.myPlaylist = myPlaylist;
            this.musicManager = musicManager;
            this.trackId = trackId;
            this.imageUrl = imageUrl;
            this.canCreatePlaylist = canCreatePlaylist;
        }

        public override int ItemCount
        {
            get
            {
                if (this.canCreatePlaylist)
                {
                    // With 3 playlists and the tile enabled this returns 4; positions 1 to 3 then
                    // show playlists 0 to 2.
                    return this.myPlaylist.Count + 1;
                }
                else
                {
                    return this.myPlaylist.Count;
                }
            }
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            // OnCreateViewHolder only returns MyChannelsViewHolder, so this cast matches holders
            // made by this adapter.
            MyChannelsViewHolder viewHolder = holder as MyChannelsViewHolder;

            if (this.canCreatePlaylist && position == 0)
            {
                // The tile has no image URL; the title is localized and placed at the bottom
                // centre instead.
                viewHolder.LoadImageUrl(string.Empty, Android.Graphics.Color.Transparent, true);
                viewHolder.titleChannel.Text = XLabs.Ioc.Resolver.Resolve<ILocalize>().GetString("CreatePlayList");
                viewHolder.titleChannel.Gravity = GravityFlags.Bottom | GravityFlags.Center;
                viewHolder.LoadImageUrl(string.Empty, Android.Graphics.Color.Transparent, true);
				viewHolder.HideBackground();
				// The tile's image is tinted with the profile's colour if a profile exists,
				// otherwise with the first entry of ColorsFactory.ColorList, using PorterDuff
				// SrcOut.
				viewHolder.imageView.SetColorFilter(XLabs.Ioc.Resolver.Resolve<IDataManager>().Profile != null
													? XLabs.Ioc.Resolver.Resolve<IColorsServices<Android.Graphics.Color>>().GetColor(XLabs.Ioc.Resolver.Resolve<IDataManager>().Profile.Color)
													: XLabs.Ioc.Resolver.Resolve<IColorsServices<Android.Graphics.Color>>().GetColor(ColorsFactory.ColorList[0])
													, PorterDuff.Mode.SrcOut);
            }
            else
            {
                Channel channel = null;

                if (this.canCreatePlaylist)
                {
                    // Example: with the tile enabled, position 2 reads playlist index 1.
                    channel = myPlaylist[position - 1];
                }
                else
                {
                    channel = myPlaylist[position];
                }

                // The channel image is requested in the hq resolution format.
                viewHolder.LoadImageUrl(Bellalix.Utils.Tools.ImageFormatService.ToSpecificFormat(channel.ImageUrl, Bellalix.Models.ResolutionType.hq), 
                 Android.Graphics.Color.Transparent, false);

                viewHolder.titleChannel.Text = channel.Name;
                // The title is reset to the regular font and normal style.
                TypefaceStyle titleStyle = TypefaceStyle.Normal;
                viewHolder.titleChannel.SetTypeface(Fonts.Get(FontType.Regular), titleStyle);
            }
        }

        public override int GetItemViewType(int position)
        {
            // Gives view type 1 for the tile and 0 for playlists; OnCreateViewHolder inflates the
            // same BubbleItem layout for both.
            return this.canCreatePlaylist && position == 0 ? 1 : 0;
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            var context = parent.Context;

            var view = LayoutInflater.From(context).Inflate(Resource.Layout.BubbleItem, parent, false);

            var imageView = (ImageView)view.FindViewById(Resource.Id.imageView);
            var relativeLayout = (RelativeLayout)view.FindViewById(Resource.Id.relativeLayout);
            var premiumChannelImage = (ImageView)view.FindViewById(Resource.Id.premiumChannelImage);
            var titleChannel = (TextView)view.FindViewById(Resource.Id.titleChannel);
            var gradientShadow = (RelativeLayout)view.FindViewById(Resource.Id.gradientShadow);
            var gradientImageShadow = (ImageView)view.FindViewById(Resource.Id.gradientImageShadow);
            var colorId = view.FindViewById(Resource.Id.channelColor);

            // The premium badge is hidden on every bubble in this list, if the layout contains
            // one.
            if (premiumChannelImage != null)
                premiumChannelImage.Visibility = ViewStates.Invisible;

            // OnClick is handed to the holder as a callback, so clicks come back here with the
            // adapter position.
            return new MyChannelsViewHolder(context, view, imageView, relativeLayout, premiumChannelImage, titleChannel, gradientShadow, gradientImageShadow, colorId,
                                            new Action<int>(OnClick));
        }

        /// <summary>
        /// Uses the same position-to-index mapping as OnBindViewHolder.
        /// </summary>
        async void OnClick(int postition)
        {
            if (this.canCreatePlaylist && postition == 0)
            {
                var controller = XLabs.Ioc.Resolver.Resolve<ICreateChannelMyChannelsViewController>();
                ((CreateChannelMyChannelViewController)controller).Load(trackId, imageUrl);
                DroidApplication.OpenFragmentTimeLine((Android.Support.V4.App.Fragment)controller);
            }
            else if (this.canCreatePlaylist)
            {
                // The playlist id comes from position minus one because the tile takes position 0.
                if (await musicManager.AddTrackToPlaylist(this.myPlaylist[postition - 1].Id, this.trackId))
                {
                    // If the add reports success, the current screen is popped on the UI thread;
                    // if it returns false, the list stays open.
                    DroidApplication.currentActivity.RunOnUiThread(() =>
                    {
                        DroidApplication.currentActivity.SupportFragmentManager.PopBackStack();
                    });
                }
            }
            else
            {
                // Without the tile, the position is used directly as the playlist index.
                if (await musicManager.AddTrackToPlaylist(this.myPlaylist[postition].Id, this.trackId))
                {
                    DroidApplication.currentActivity.RunOnUiThread(() =>
                    {
                        DroidApplication.currentActivity.SupportFragmentManager.PopBackStack();
                    });
                }
            }
        }
    }
}
