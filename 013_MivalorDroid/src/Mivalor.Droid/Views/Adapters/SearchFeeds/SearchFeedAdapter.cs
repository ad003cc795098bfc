/*
 * Shows a list of feeds as rows with a user name and an image, and turns a row tap into an
 * app-wide selection. OnCreateViewHolder inflates a row and gives its holder a position callback,
 * OnBindViewHolder fills the row from the list passed to the constructor, and a tap stores that
 * feed in DroidApplication.feed and then raises OnTapCell.
 */
using Android.Views;
using Android.Support.V7.Widget;
using Bellalix.Models.ModelClient;
using Android.Widget;
using Mivalor.Droid.Views.SearchFeeds.ViewHolders;
using System;
using System.Collections.Generic;

namespace Mivalor.Droid.Views.Adapters.SearchFeeds
{
	public class SearchFeedAdapter : RecyclerView.Adapter
	{
		List<Feed> listFeeds;
		public EventHandler OnTapCell;

		public SearchFeedAdapter(List<Feed> listFeeds)
		{
			this.listFeeds = listFeeds;

		}

		public override int ItemCount
		{
			get
			{
				return listFeeds.Count; ;
			}
		}

		public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
		{
			var feedViewHolder = holder as SearchFeedViewHolder;

			feedViewHolder.textView.Text = listFeeds[position].UserName;
			feedViewHolder.LoadImageUrl(listFeeds[position].Image);
		}

		public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
		{
			var context = parent.Context;
			View itemView = LayoutInflater.From(context).Inflate(Resource.Layout.FeedSearchRow, parent, false);

			var imageView = (ImageView)itemView.FindViewById(Resource.Id.list_image);

			var titleChannel = (TextView)itemView.FindViewById(Resource.Id.title);

			return new SearchFeedViewHolder(context, itemView, imageView, titleChannel, OnClick);

		}

		private void OnClick(int position)
		{
			// The feed is stored before OnTapCell fires so handlers can read
			// DroidApplication.feed, because the event itself carries no data.
			DroidApplication.feed = listFeeds[position];

			OnTapCell?.Invoke(this, EventArgs.Empty);
		}
	}
}
