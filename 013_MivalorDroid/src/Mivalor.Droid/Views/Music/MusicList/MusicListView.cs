/*
 * Drives the header, toolbar buttons, offline switch and track list of a playlist screen, and
 * reports each user action through public EventHandler fields that its owner subscribes to. The
 * constructor finds the views and sets the initial visibility from DroidApplication.CurrentChannel
 * and the offline-mode check. It also wires edit, done and remove so they switch between a normal
 * state, with edit and share shown, and an editing state, with done and remove shown. SetData then
 * fills the header from a MultiNetworkPostBase.
 */
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using Mivalor.Droid.Factory;
using Bellalix.Models.Views;
using System;
using Mivalor.Factory;
using Mivalor.Logic.Factories;
using Mivalor.Logic.DataLogic;
using Bellalix.Utils.Tools;
using Mivalor.Logic.Premium;

namespace Mivalor.Droid.Views.Music.MusicList
{
	public class MusicListView
	{
		View view;
		public ProgressBar ProgressBar { get; private set; }
		public RecyclerView RecyclerView;

		LinearLayoutManager linearLayoutManager;
		ImageView shareButton;
		ImageView editButton;
		public Switch offlineSwitch;
		ImageView doneButton;
		ImageView removeButton;

		public ImageView backButton;
		RelativeLayout playlistHeader;
		TextView playlistName;
		TextView offlineText;
		readonly IDataManager dataManager;
		RelativeLayout offlineBar;

		IColorsServices<Color> colorService;
		ILocalize localizeService;
		readonly IVisualElementsAvailabilityManager visualElementsAvailabilityManager;

		MultiNetworkPostBase multiNetworkPost;

		public EventHandler OnShare;
		public EventHandler OnEdit;
		public EventHandler OnDone;
		public EventHandler OnRemove;
		/// <summary>
		/// Carries the switch's new checked state.
		/// </summary>
		public EventHandler<bool> OnSwitch;
		public EventHandler OnBack;
		public MusicListView(View view, IColorsServices<Color> colorService, ILocalize localizeService, Context context, IDataManager dataManager, IVisualElementsAvailabilityManager visualElementsAvailabilityManager)
		{
			this.view = view;
			this.colorService = colorService;
			this.localizeService = localizeService;
			this.dataManager = dataManager;
			this.visualElementsAvailabilityManager = visualElementsAvailabilityManager;

			shareButton = (ImageView)this.view.FindViewById(Resource.Id.shareButton);
			// Editable channels never show the share button. Done and remove apply this rule again
			// after restoring the normal state.
			if (this.dataManager != null && DroidApplication.CurrentChannel != null && DroidApplication.CurrentChannel.IsEditable)
				shareButton.Visibility = ViewStates.Gone;
			// OnShare, OnEdit, OnDone and OnRemove are invoked without a null check, so each needs
			// a subscriber before its button is tapped. OnBack and OnSwitch work without one.
			shareButton.Click += (sender, e) => { OnShare(sender, e); };


			offlineSwitch = (Switch)this.view.FindViewById(Resource.Id.offlineSwitch);
			offlineSwitch.CheckedChange += (sender, e) =>
			{
				var IsChecked = e.IsChecked;
				OnSwitch?.Invoke(this, IsChecked);
			};

			linearLayoutManager = new LinearLayoutManager(context);

			offlineBar = (RelativeLayout)view.FindViewById(Resource.Id.offlineBar);
			// The offline bar and switch stay visible only when there is a current channel and
			// offline mode is available for its id.
			if (DroidApplication.CurrentChannel == null || !this.visualElementsAvailabilityManager.IsOffllineModeAvailable(DroidApplication.CurrentChannel.Id))
			{
				offlineBar.Visibility = ViewStates.Gone;
				offlineSwitch.Visibility = ViewStates.Gone;
			}

			RecyclerView = (RecyclerView)this.view.FindViewById(Resource.Id.recyclerView);
			RecyclerView.SetLayoutManager(linearLayoutManager);
			// With no off-screen cache, the adapter rebinds every row that scrolls back into view.
			RecyclerView.SetItemViewCacheSize(0);

			doneButton = (ImageView)view.FindViewById(Resource.Id.done_image_view_id);
			editButton = (ImageView)this.view.FindViewById(Resource.Id.editButton);
			removeButton = (ImageView)this.view.FindViewById(Resource.Id.remove_imageview_id);

			backButton = (ImageView)this.view.FindViewById(Resource.Id.backButton);
			backButton.Click += (sender, e) => { OnBack?.Invoke(sender, e); };

			playlistHeader = (RelativeLayout)view.FindViewById(Resource.Id.playlistHeader);
			playlistName = (TextView)view.FindViewById(Resource.Id.playlistName);
			offlineText = (TextView)view.FindViewById(Resource.Id.offlineText);

			editButton.Click += (sender, e) =>
			{

				// Editing mode is entered only while the player is closed. With the player open
				// the normal buttons are shown again, yet OnEdit is raised in both cases.
				if (!DroidApplication.viewPlayer.IsPlayerOpened())
				{
					editButton.Visibility = ViewStates.Gone;
					shareButton.Visibility = ViewStates.Gone;
					doneButton.Visibility = ViewStates.Visible;
					removeButton.Visibility = ViewStates.Visible;
				}
				else
				{
					editButton.Visibility = ViewStates.Visible;
					shareButton.Visibility = ViewStates.Visible;
					doneButton.Visibility = ViewStates.Gone;
					removeButton.Visibility = ViewStates.Gone;
				}

				OnEdit(sender, e);
			};

			doneButton.Click += (sender, e) =>
			{
				editButton.Visibility = ViewStates.Visible;
				shareButton.Visibility = ViewStates.Visible;
				doneButton.Visibility = ViewStates.Gone;
				removeButton.Visibility = ViewStates.Gone;

				if (DroidApplication.CurrentChannel != null && DroidApplication.CurrentChannel.IsEditable)
					shareButton.Visibility = ViewStates.Gone;

				OnDone(sender, e);
			};

			removeButton.Click += (sender, e) =>
			{
				editButton.Visibility = ViewStates.Visible;
				shareButton.Visibility = ViewStates.Visible;
				doneButton.Visibility = ViewStates.Gone;
				removeButton.Visibility = ViewStates.Gone;

				if (DroidApplication.CurrentChannel != null && DroidApplication.CurrentChannel.IsEditable)
					shareButton.Visibility = ViewStates.Gone;

				OnRemove(sender, e);
			};

			// The progress bar starts hidden and is exposed through the ProgressBar property.
			ProgressBar = view.FindViewById<ProgressBar>(Resource.Id.progressBar);
			ProgressBar.Visibility = ViewStates.Gone;

		}

		/// <summary>
		/// multiNetworkPost must be non-null, because SetViewData reads its color and type at once.
		/// </summary>
		public void SetData(MultiNetworkPostBase multiNetworkPost)
		{
			this.multiNetworkPost = multiNetworkPost;
			SetViewData();
		}

		public void SetEditButton(bool isVisible)
		{
			// Only hiding is handled: the edit button collapses to zero width, and passing true
			// later does not restore it.
			if (!isVisible)
			{
				RelativeLayout.LayoutParams param = (RelativeLayout.LayoutParams)this.editButton.LayoutParameters;
				param.Width = 0;
				this.editButton.LayoutParameters = param;
			}
		}

		void SetViewData()
		{
			playlistHeader.SetBackgroundColor(colorService.GetColor(multiNetworkPost.Color));
			// The name's text color is derived from the header color through
			// ColorsFactory.GetTextColor, so both follow the post's color.
			playlistName.SetTextColor(colorService.GetColor(ColorsFactory.GetTextColor(multiNetworkPost.Color)));
			var stype = new TypefaceStyle();
			stype = 0;
			playlistName.SetTypeface(Fonts.Get(FontType.Bold), stype);

			// The checks compare exact runtime types, so a subclass of PlaylistPost or PodcastPost
			// takes the ChannelName branch.
			if (multiNetworkPost.GetType() == typeof(PlaylistPost))
			{
				playlistName.Text = ((PlaylistPost)multiNetworkPost).Playlist.name;
			}
			else if (multiNetworkPost.GetType() == typeof(PodcastPost))
			{
				playlistName.Text = ((PodcastPost)multiNetworkPost).Playlist.name;
				// Podcasts hide the offline bar even when the constructor left it visible.
				offlineBar.Visibility = ViewStates.Gone;
			}
			else
			{
				playlistName.Text = multiNetworkPost.ChannelName;
			}

			offlineText.SetTypeface(Fonts.Get(FontType.Bold), stype);
			offlineText.Text = localizeService.GetString("PlayListOffline");
		}
	}

}
