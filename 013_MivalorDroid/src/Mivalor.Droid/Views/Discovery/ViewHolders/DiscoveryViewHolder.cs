/*
 * Binds one discovery row made of a title, a "more" label and a horizontal nested list. The
 * constructor wires the "more" label to the onGetMore callback with the row's adapter position. It
 * also gives the nested list a horizontal linear layout and a divider. The InitRecyclerViewAdapter
 * overloads then fill that list with channels, tunemojis or tracks by replacing its adapter.
 */
using System;
using Android.Widget;
using Android.Content;
using Android.Views;
using Android.Support.V4.Content;
using Android.Graphics;
using Android.Support.V7.Widget;
using Com.Bumptech.Glide;
using Mivalor.Droid.CustomControls.Helpers;
using Mivalor.Droid.Views.Adapters.Discovery;
using Bellalix.Models.Channels;
using System.Collections.Generic;
using Bellalix.Models.Server.TuneMojis;
using Bellalix.Models.Server.AudioAsset.Music;

namespace Mivalor.Droid.Views.Discovery.ViewHolders
{
	public class DiscoveryViewHolder : RecyclerView.ViewHolder
	{
		private Context context;
		private View view;
		private RecyclerView recyclerView;
		private LinearLayoutManager layoutManager;
		private DiscoveryRecyclerViewItemAdapter recyclerViewAdapter;

		public TextView Title { get; set; }
		public TextView MoreText { get; set; }

		public DiscoveryViewHolder (Context context, View view, Action<int> onGetMore) : base(view)
		{
			this.context = context;
			this.view = view;

			Title = (TextView)view.FindViewById (Resource.Id.title);
			MoreText = (TextView)view.FindViewById (Resource.Id.moreText);
			this.recyclerView = (RecyclerView)view.FindViewById (Resource.Id.discoveryItemRecyclerView);

			// onGetMore gets the position read at click time, so the owner learns which row asked;
			// the callback is invoked without a null check.
			MoreText.Click += (sender, e) => {
				onGetMore(AdapterPosition);
			};

			layoutManager = new LinearLayoutManager(DroidApplication.currentActivity);
			layoutManager.Orientation = LinearLayoutManager.Horizontal;
			this.recyclerView.SetLayoutManager (layoutManager);
			// The divider drawable is drawn between the items of the nested list.
			var divider = ContextCompat.GetDrawable (this.context, Resource.Drawable.DiscoveryItemDivider);
			this.recyclerView.AddItemDecoration (new CustomControls.Helpers.DividerItemDecoration (divider));

		}
			
		/// <summary>
		/// With a LinearSnapHelper attached, a fling settles with one item aligned to the center.
		/// </summary>
		public void AddRecyclerViewSnapHelper()
		{
			var snaphelper = new LinearSnapHelper ();
			snaphelper.AttachToRecyclerView (this.recyclerView);
		}

		/// <summary>
		/// Only indexes 0 to 2 are handled, and larger ones are ignored. Glide loads into an
		/// ImageView created here, with disk caching of the result, no memory cache and the
		/// placeholder on load and error. An empty URL loads the placeholder itself.
		/// </summary>
		public void LoadImageUrl(int buttonIndex, string url)
		{
			if (buttonIndex < 3) {
				global::Android.Widget.ImageView img = new ImageView (context);
				if (!String.IsNullOrEmpty (url)) {
					Glide.With (context).Load (url).DiskCacheStrategy (Com.Bumptech.Glide.Load.Engine.DiskCacheStrategy.Result).SkipMemoryCache (true).DontAnimate ().Placeholder (Resource.Drawable.placeholder_channel).Error (Resource.Drawable.placeholder_channel).Into (img);
				} else {
					Glide.With (context).Load (Resource.Drawable.placeholder_channel).DontAnimate ().Into (img);
				}
			}
		}

		/// <summary>
		/// Only indexes 0 to 2 with non-empty text are handled; a TextView is created here holding
		/// that text.
		/// </summary>
		public void SetLabelText(int index, string text)
		{
			if (index < 3 && !String.IsNullOrEmpty(text)) {
				TextView txt = new TextView (context);
				txt.Text = text;
			}
		}

		/// <summary>
		/// Each call builds a new item adapter and replaces the nested list's adapter, so rebinding
		/// the row shows the new elements.
		/// </summary>
		public void InitRecyclerViewAdapter(IEnumerable<Channel> discoveryElements)
		{
			this.recyclerViewAdapter = new DiscoveryRecyclerViewItemAdapter (discoveryElements, this.recyclerView);
			this.recyclerView.SetAdapter (this.recyclerViewAdapter);
		}

        public void InitRecyclerViewAdapter(IEnumerable<TuneMoji> tunemojiElements)
        {
            this.recyclerViewAdapter = new DiscoveryRecyclerViewItemAdapter(tunemojiElements, this.recyclerView);
            this.recyclerView.SetAdapter(this.recyclerViewAdapter);
        }

        public void InitRecyclerViewAdapter(IEnumerable<Track> trackElements)
        {
            this.recyclerViewAdapter = new DiscoveryRecyclerViewItemAdapter(trackElements, this.recyclerView);
            this.recyclerView.SetAdapter(this.recyclerViewAdapter);
        }

		public event OnItemClickedDelegate onItemClicked;
		/// <summary>
		/// Subscribers receive two indexes: layoutIndex and indexItem.
		/// </summary>
		public delegate void OnItemClickedDelegate (int layoutIndex, int indexItem);
	}
}
