/*
 * Wraps an inflated layout that shows the user's playlists in a three-column grid, so that the
 * track given by trackId and imageUrl can be added through MusicCreatorAdapter. The constructor
 * resolves its services from the XLabs resolver, sets the toolbar title and color, and makes a
 * toolbar tap pop the back stack. Load must then be called with the playlists to build the adapter
 * and the grid.
 */
using Android.Content;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using Mivalor.Droid.Views.Adapters.Music.MusicCreator;
using Mivalor.Droid.Views.MyChannels.ViewHolders;
using Bellalix.Models.Channels;
using System.Collections.Generic;
using Android.Graphics;
using Mivalor.Droid.Factory;
using Mivalor.Logic.DataLogic;
using Bellalix.Utils.Tools;
using Mivalor.Logic.Factories;
using XLabs.Ioc;
using Mivalor.Logic.Music;
using Android.Support.V4.App;
using Mivalor.Logic.Premium;
using Bellalix.Utils.AppMessage;

namespace Mivalor.Droid.Views.Music.MusicCreator
{
	public class MusicUserCreatorView
	{
		View view;
		GridLayoutManager gridLayoutManager;

		RecyclerView recyclerView;
		Android.Support.V7.Widget.Toolbar toolbar;
		TextView titleToolbar;

		IList<Channel> myPlaylists;

		MusicCreatorAdapter adapter;
		readonly IDataManager dataManager;
		IColorsServices<Android.Graphics.Color> colorServices;
		IMusicManager musicManager;
		IPremiumLogicManager premiumLogicManager;

		ILocalize localize;

		string trackId;
		string imageUrl;

		public MusicUserCreatorView(View view, string trackId, string imageUrl)
		{
			this.trackId = trackId;
			this.imageUrl = imageUrl;

			localize = XLabs.Ioc.Resolver.Resolve<ILocalize>();
			dataManager = XLabs.Ioc.Resolver.Resolve<IDataManager>();
			colorServices = XLabs.Ioc.Resolver.Resolve<IColorsServices<Android.Graphics.Color>>();
			premiumLogicManager = XLabs.Ioc.Resolver.Resolve<IPremiumLogicManager>();

			this.view = view;
			recyclerView = (RecyclerView)this.view.FindViewById(Resource.Id.recyclerView);
			toolbar = (Android.Support.V7.Widget.Toolbar)this.view.FindViewById(Resource.Id.toolbar);
			titleToolbar = (TextView)this.view.FindViewById(Resource.Id.toolbar_title);
			titleToolbar.Text = localize.GetString("MusicUserCreatorTitle");

			// Without a profile, the toolbar falls back to the first entry of
			// ColorsFactory.ColorList.
			toolbar.SetBackgroundColor(colorServices.GetColor(dataManager.Profile != null ? dataManager.Profile.Color : ColorsFactory.ColorList[0]));

			toolbar.Click += delegate
			{
				DroidApplication.currentActivity.SupportFragmentManager.PopBackStack();
			};

			musicManager = XLabs.Ioc.Resolver.Resolve<IMusicManager>();
		}

		public void Load(IList<Channel> myPlaylists)
		{
			this.myPlaylists = myPlaylists;

			// Whether a new playlist may be created is read once here, so a change in premium
			// state shows only after Load runs again.
			adapter = new MusicCreatorAdapter(this.myPlaylists, musicManager, trackId, imageUrl, premiumLogicManager.CanCreatePlaylist());
			recyclerView.SetAdapter(adapter);

			// Keeps up to 20 off-screen item views cached, so rows that scroll back in are reused
			// without rebinding.
			recyclerView.SetItemViewCacheSize(20);
			this.recyclerView.DrawingCacheEnabled = true;
			this.recyclerView.DrawingCacheQuality = DrawingCacheQuality.High;


			int spanCount = 3;
			gridLayoutManager = new GridLayoutManager(DroidApplication.currentActivity, spanCount);
			recyclerView.SetLayoutManager(gridLayoutManager);

			// The grid and the offset decoration both use the current activity as their context.
			MyChannels.ViewHolders.ItemOffsetDecoration itemDecoration = new MyChannels.ViewHolders.ItemOffsetDecoration(DroidApplication.currentActivity);
			recyclerView.AddItemDecoration(itemDecoration);
		}

	}
}
