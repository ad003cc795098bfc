/*
 * Lists track search results as square tiles and, on a tap, tries to play the chosen track as a
 * one-track playlist. Tiles are inflated with their premium badges hidden and bound with the
 * track's first image and a title-cased name. A tap fetches the track's channel behind a
 * full-screen progress bar and asks IPremiumManager whether the user has access. With access it
 * opens the mini player; without it, on the UI thread, it shows an exclusive-content alert or the
 * phone-number entry screen, depending on whether the phone number is confirmed.
 */
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Support.V7.Widget;
using Android.Util;
using Android.Views;
using Android.Views.Animations;
using Android.Widget;
using Bellalix.Models;
using Mivalor.Droid.Factory;
using Bellalix.Models.ModelClient;
using Bellalix.Utils.Tools;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using Android.App;
using Mivalor.Factory;
using Android.Content;
using Bellalix.Models.Views;
using Mivalor.Droid.Views.Search.ViewHolders;
using Mivalor.Logic.DataLogic;
using XLabs.Ioc;
using Bellalix.Channels.Logic.ChannelLogic.Managers;
using Bellalix.Models.Server.AudioAsset.Music;
using Bellalix.Models.Music;
using Bellalix.Utils.AppMessage;
using static Mivalor.Logic.Settings;

namespace Mivalor.Droid.Views.Adapters.TrackList
{
	public class TrackListAdapter : RecyclerView.Adapter
	{
		IEnumerable<Track> trackResults;


		IDataManager dataManager;
		/// <summary>
		/// Starts at 0 and goes down by one after each tap, so successive one-track playlists get
		/// the ids 0, -1, -2 and so on.
		/// </summary>
		private long temporaryTrackId;

		public TrackListAdapter(IDataManager dataManager, IEnumerable<Track> trackResults)
		{
			this.dataManager = dataManager;
			this.trackResults = trackResults;

		}

		public override int ItemCount
		{
			get
			{
				// A null sequence counts as empty. Otherwise Count() enumerates trackResults, as
				// ElementAt also does during binding and clicks.
				return trackResults != null ? trackResults.Count() : 0;
			}
		}

		public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
		{

			var context = parent.Context;
			View itemView = LayoutInflater.From(context).Inflate(Resource.Layout.SearchResultItem, parent, false);

			var imageView = (ImageView)itemView.FindViewById(Resource.Id.imageView);
			var relativeLayout = (RelativeLayout)itemView.FindViewById(Resource.Id.relativeLayout);
			var premiumChannelImage = (ImageView)itemView.FindViewById(Resource.Id.premiumChannelImage);
			var titleChannel = (TextView)itemView.FindViewById(Resource.Id.titleChannel);

			var layoutPremium = (FrameLayout)itemView.FindViewById(Resource.Id.plus_premium_framelayout_id);
			var textView_PremiumPlus = (TextView)itemView.FindViewById(Resource.Id.plus_premium_textview_id);

            // The badges are hidden at creation only when the layout contains them, and binding
            // hides premiumChannelImage again.
            if (premiumChannelImage != null)
                premiumChannelImage.Visibility = ViewStates.Gone;

            if (layoutPremium != null)
                layoutPremium.Visibility = ViewStates.Gone;


            return new SquareWithTextViewHolder(context, itemView, imageView, relativeLayout, titleChannel, premiumChannelImage, layoutPremium, textView_PremiumPlus, OnClick);


		}

		public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
		{
			var resultFeed = trackResults.ElementAt(position);

			if (resultFeed == null)
				return;

			var squareWithTextViewHolder = holder as SquareWithTextViewHolder;

			if(squareWithTextViewHolder != null)
			{
				// Only the first image entry is used. The load is skipped when the list is null,
				// empty or its first URL is null.
				if (resultFeed.imagesUrl != null && resultFeed.imagesUrl.Any() && resultFeed.imagesUrl[0].imageUrl != null)
					squareWithTextViewHolder.LoadImageUrl(resultFeed.imagesUrl[0].imageUrl);

				// Lowering the name first lets ToTitleCase fix all-caps names, which it otherwise
				// leaves as they are: "HELLO WORLD" becomes "Hello World".
				squareWithTextViewHolder.textView.Text = CultureInfo.CurrentCulture.TextInfo.ToTitleCase(resultFeed.name.ToLower());

				TypefaceStyle stype = new TypefaceStyle();
				// The style argument is the enum's zero value, so the bold look comes from the
				// typeface that Fonts.Get returns.
				stype = 0;
				squareWithTextViewHolder.textView.SetTypeface(Fonts.Get(FontType.Bold), stype);

				squareWithTextViewHolder.premiumChannelImage.Visibility = ViewStates.Gone;
			}

		}

        private async void OnClick(int position)
        {
            Playlist playlist = new Playlist();
            playlist.id = temporaryTrackId;
            temporaryTrackId--;

            playlist.tracks.Add(trackResults.ToList()[position]);

            DroidApplication.ShowProgressBarFullScreen();
            Bellalix.Models.Channels.Channel channel;
            try
            {
                // The progress bar is hidden in finally whether the fetch succeeds or throws. On
                // an exception the tap ends without playing or showing anything.
                channel = await dataManager.GetChannel(trackResults.ElementAt(position).ChannelId.ToString());
            }
            catch (Exception)
            {
                return;
            }
            finally
            {
                DroidApplication.HideProgressBarFullScreen();
            }

            if (XLabs.Ioc.Resolver.Resolve<IPremiumManager>().CheckIfIHaveAccess(channel))
            {
                // The mini player starts the single-track playlist at index 0.
                DroidApplication.viewPlayer.ShowViewMiniPlayer(MusicListType.MyPlaylist, playlist, 0);
            }
            else
            {
                if(Session.PhoneNumberConfirmed == true)
                {
                    ((Activity)DroidApplication.currentActivity).RunOnUiThread(() =>
                    {
                        Resolver.Resolve<IUserDialogs>().Alert(Resolver.Resolve<Bellalix.Utils.Tools.ILocalize>().GetString("ExclusiveContent"));

                    });
                }
                else
                {
                    ((Activity)DroidApplication.currentActivity).RunOnUiThread(() =>
                    {
                        var view = XLabs.Ioc.Resolver.Resolve<Mivalor.ViewControllers.PhoneNumber.IEnterPhoneNumberViewController>();
                        // CommitAllowingStateLoss lets the transaction go through even after the
                        // activity's state has been saved. The back-stack entry lets Back remove
                        // the phone-number screen.
                        DroidApplication.currentActivity.SupportFragmentManager.BeginTransaction().AddToBackStack(null).Add(Resource.Id.MainPageDroid, (Android.Support.V4.App.Fragment)view).CommitAllowingStateLoss();
                    });
                }     
            }
        }


    }
}
