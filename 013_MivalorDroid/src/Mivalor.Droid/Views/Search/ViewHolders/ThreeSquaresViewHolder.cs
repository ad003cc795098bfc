/*
 * A recycler row holder with a title, a "more" label and up to three image tiles, each with its
 * own text label. The adapter hands in all the views. The holder wires tile taps to onItemClicked
 * as a pair of row position and tile index, and "more" taps to the onGetMore callback with the row
 * position. LoadImageUrl fills a tile through Glide and shows its container layout, and
 * SetLabelText writes a tile caption. Both pick the target view by an index from 0 to 2.
 */
using Android.Content;
using Android.Provider;
using Android.Views;
using Android.Widget;
using Com.Bumptech.Glide;
using Com.Bumptech.Glide.Load.Engine;
using Bellalix.Models.Server.Channels;
using Android.App;
using Android.Support.V7.Widget;
using System;

namespace Mivalor.Droid.Views.Search.ViewHolders
{
    public class ThreeSquaresViewHolder : RecyclerView.ViewHolder
    {
        /// <summary>
        /// Receives the row's adapter position and the index of the tapped tile: 0, 1 or 2.
        /// </summary>
        public delegate void OnItemClickedDelegate(int layoutIndex, int indexItem);

        public event OnItemClickedDelegate onItemClicked;

        public TextView Title { get; set; }
        public TextView MoreText { get; set; }

        public TextView Text0 { get; set; }
        public TextView Text1 { get; set; }
        public TextView Text2 { get; set; }
  
        private Context context;
        private View view;

        private ImageView button0;
        private ImageView button1;
        private ImageView button2;
        private RelativeLayout layout1;
        private RelativeLayout layout2;

        /// <summary>
        /// Stores the three premium images in tile order, from index 0 to 2. The holder only keeps
        /// them here, and callers show or hide them.
        /// </summary>
        public ImageView[] premiumChannelImage { get; set; }

        /// <summary>
        /// Any of these views may be null, and taps are wired only for the ones that exist.
        /// onGetMore gets the adapter position as read at click time.
        /// </summary>
        public ThreeSquaresViewHolder(Context context, View view, 
                                      TextView title,
                                      TextView moreText,
                                      ImageView button0, TextView text0, 
                                      ImageView button1, TextView text1, 
                                      ImageView button2, TextView text2, 
                                      RelativeLayout layout1,
                                      RelativeLayout layout2,
                                      ImageView premiumChannelImage0 ,
                                      ImageView premiumChannelImage1 ,
                                      ImageView premiumChannelImage2,
                                      Action<int> onGetMore): base(view)
        {
            this.context = context;
            this.view = view;
            Title = title;
            MoreText = moreText;
            this.button0 = button0;
            this.Text0 = text0;
            this.button1 = button1;
            this.Text1 = text1;
            this.button2 = button2;
            this.Text2 = text2;
            this.layout1 = layout1;
            this.layout2 = layout2;
            premiumChannelImage = new ImageView[3];
            premiumChannelImage[0] = premiumChannelImage0;
            premiumChannelImage[1] = premiumChannelImage1;
            premiumChannelImage[2] = premiumChannelImage2;

            if (MoreText != null)
            {
                MoreText.Click += delegate 
                {
                    onGetMore(this.AdapterPosition);
                };
            }

            if (this.button0 != null)
            {
                this.button0.Click += OnButton0Clicked;
            }

            if (this.button1 != null)
            {
                this.button1.Click += OnButton1Clicked;
            }  

            if (this.button2 != null)
            {
                this.button2.Click += OnButton2Clicked; 
            }

        }
     
        /// <summary>
        /// An index of 3 or more is ignored. Indices 1 and 2 also make their container layout
        /// visible, while index 0 has none. Example: LoadImageUrl(2, "") shows layout2 and puts the
        /// placeholder into button2.
        /// </summary>
        public void LoadImageUrl(int buttonIndex, string url)
        {
            if (buttonIndex < 3)
            {
                ImageView targetImageView = new ImageView(this.context);

                switch (buttonIndex)
                {
                    case 0: targetImageView = this.button0; break;
                    case 1:
                        targetImageView = this.button1;
                        if (layout1 != null)
                            layout1.Visibility = ViewStates.Visible;
                        break;
                    case 2:
                        targetImageView = this.button2;
                        if (layout2 != null)
                            layout2.Visibility = ViewStates.Visible;
                        break;
                }

                // With a URL, Glide caches the decoded result on disk and skips the memory cache.
                // It shows the placeholder while loading and on failure, and it does not animate
                // the image in.
                if (!String.IsNullOrEmpty(url))
                {
                    Glide.With(context).Load(url).DiskCacheStrategy(DiskCacheStrategy.Result).SkipMemoryCache(true).DontAnimate().Placeholder(Resource.Drawable.placeholder_channel).Error(Resource.Drawable.placeholder_channel).Into(targetImageView);
                }
                else
                {
                    // With no URL, the placeholder is still loaded through Glide, so it replaces
                    // any image bound to this view for an earlier row.
                    Glide.With(context).Load(Resource.Drawable.placeholder_channel).DontAnimate().Into(targetImageView);
                }
            }
        }

        /// <summary>
        /// Empty or null text, or an index of 3 or more, leaves the label's current text as it is.
        /// </summary>
        public void SetLabelText(int index, string text)
        {
            if (index < 3 && !String.IsNullOrEmpty(text))
            {
                TextView targetTextView = new TextView(this.context);
                switch (index)
                {
                    case 0: targetTextView = this.Text0; break;
                    case 1: targetTextView = this.Text1; break;
                    case 2: targetTextView = this.Text2; break;
                }

                targetTextView.Text = text;
            }
        }

        /// <summary>
        /// AdapterPosition is read on each tap, so a moved row reports its current position; it is
        /// -1 while the holder has no position. With no subscribers the tap does nothing.
        /// </summary>
        void OnButton0Clicked(object sender, EventArgs e)
        {
            if (onItemClicked != null)
            {
                onItemClicked(this.AdapterPosition, 0);
            }
        }

        void OnButton1Clicked(object sender, EventArgs e)
        {
            if (onItemClicked != null)
            {
                onItemClicked(this.AdapterPosition, 1);
            }
        }

        void OnButton2Clicked(object sender, EventArgs e)
        {
            if (onItemClicked != null)
            {
                onItemClicked(this.AdapterPosition, 2);
            }
        }
    }
}
