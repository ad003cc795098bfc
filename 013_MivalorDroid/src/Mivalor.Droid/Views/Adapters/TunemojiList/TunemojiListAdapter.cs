/*
 * Shows TuneMojis as image tiles and opens the TuneMoji viewer for the tapped one. The adapter
 * builds each TunemojiListViewHolder with OnClick as its listener, the holder forwards its
 * position on a tap, and binding loads the item's image through Glide.
 * DroidApplication.tunemojiActive is shared with DiscoveryRecyclerViewAdapter, so neither opens a
 * viewer while one is marked active.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Support.Percent;
using Android.Support.V7.Widget;
using Android.Support.V7.Widget.Helper;
using Android.Views;
using Android.Widget;
using Bellalix.Models.Channels;
using Bellalix.Models.Server.TuneMojis;
using Bellalix.Services.Player;
using Mivalor.Droid.Factory;
using Mivalor.Factory;
using Com.Bumptech.Glide;
using Mivalor.ViewControllers.Timeline;
using Android.Graphics;
using XLabs.Ioc;
using Mivalor.Logic.DataLogic;
using Mivalor.ViewControllers.TuneMojiViewer;

namespace Mivalor.Droid.Views.Adapters.TunemojiList
{
    public class TunemojiListAdapter : RecyclerView.Adapter
    {
        ITuneMojiViewerViewController tuneMojiViewerViewController;

        IEnumerable<TuneMoji> tunemoji;
        IDataManager dataManager;

        public TunemojiListAdapter(IDataManager dataManager, IEnumerable<TuneMoji> tunemoji)
        {
            this.dataManager = dataManager;
            this.tunemoji = tunemoji;
        }

        /// <summary>
        /// A null sequence gives an empty list.
        /// </summary>
        public override int ItemCount => tunemoji == null ? 0 : tunemoji.Count();

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            var context = parent.Context;
            var view = LayoutInflater.From(context).Inflate(Resource.Layout.ChannelListTunemojiItem, parent, false);
            var image = view.FindViewById<ImageView>(Resource.Id.imageView);
            return new TunemojiListViewHolder(context, view, image, OnClick);
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            // Null items and items without an image object are not bound; an image whose url is
            // null or empty gets the placeholder in LoadImageUrl.
            if (tunemoji.ElementAt(position) != null)
            {
                var viewHolder = holder as TunemojiListViewHolder;
                if (viewHolder != null)
                {
                    if (tunemoji.ElementAt(position).image != null)
                    {
                        viewHolder.LoadImageUrl(tunemoji.ElementAt(position).image.url);
                    }
                }
            }
        }

        void OnClick(int position)
        {
            // The flag is set before posting to the UI thread, so repeated taps do nothing until
            // OnCloseTunemoji clears it.
            if (!DroidApplication.tunemojiActive)
            {
                DroidApplication.tunemojiActive = true;
                DroidApplication.currentActivity.RunOnUiThread(() =>
                {
                    tuneMojiViewerViewController = Resolver.Resolve<ITuneMojiViewerViewController>();
                    tuneMojiViewerViewController.OnClose += OnCloseTunemoji;

                    tuneMojiViewerViewController.LoadTuneMoji(tunemoji.ElementAt(position));

                    // Added over MainPageDroid and kept on the back stack, so Back closes the
                    // viewer.
                    DroidApplication.currentActivity.SupportFragmentManager.BeginTransaction().Add(Resource.Id.MainPageDroid, (Android.Support.V4.App.Fragment)tuneMojiViewerViewController).AddToBackStack(null).CommitAllowingStateLoss();
                });
            }
        }

        void OnCloseTunemoji(object sender, EventArgs e)
        {
            // Reopening is allowed again, and the handler is removed from the closed viewer.
            DroidApplication.tunemojiActive = false;
            tuneMojiViewerViewController.OnClose -= OnCloseTunemoji;
        }
    }

    public class TunemojiListViewHolder : RecyclerView.ViewHolder
    {
        View itemView;
        Context context;

        public ImageView imageView { get; set; }

        public TunemojiListViewHolder(Context context, View parent, ImageView imageView, Action<int> listener) : base(parent)
        {
            this.context = context;
            this.itemView = parent;
            this.imageView = imageView;
            // Position is read when the click happens, so a reused holder reports the position it
            // is bound to at that moment.
            parent.Click += (sender, e) => listener(Position);
        }

        public void LoadImageUrl(string url)
        {
            // A usable url is loaded with the placeholder shown while loading and on error, the
            // transformed result cached on disk and the memory cache skipped, so each bind loads
            // from disk or network; without a url the placeholder is loaded directly, which also
            // replaces an image left from an earlier binding.
            if (!String.IsNullOrEmpty(url))
            {
                Glide.With(context)
                     .Load(url)
                     .DiskCacheStrategy(Com.Bumptech.Glide.Load.Engine.DiskCacheStrategy.Result)
                     .SkipMemoryCache(true)
                     .DontAnimate()
                     .Placeholder(Resource.Drawable.placeholder_channel)
                     .Error(Resource.Drawable.placeholder_channel)
                     .Into(this.imageView);
            }
            else
            {
                Glide.With(context)
                     .Load(Resource.Drawable.placeholder_channel)
                     .DontAnimate()
                     .Into(this.imageView);
            }
        }
    }
}
