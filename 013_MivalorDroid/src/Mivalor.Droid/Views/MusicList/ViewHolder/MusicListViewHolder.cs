/*
 * Holds the views of one track row in a playlist list and connects their taps to callbacks
 * supplied by the adapter. Add, share and remove pass the holder's Position at tap time, while the
 * menu views and the card pass the holder itself. Callers set IsAvailable and IsEditable, and
 * SetSelected colors the row background from the selection and the availability.
 */
using Android.Graphics;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using Bellalix.Utils.Tools;
using System;

namespace Mivalor.Droid.Views.MusicList.ViewHolder
{
	public class MusicListViewHolder : RecyclerView.ViewHolder
	{
		public TextView SongTitle { get; set; }
		public TextView ArtistName { get; set; }
		public RelativeLayout MenuButton { get; set; }
		public ImageView MenuImageButton { get; set; }

		public ImageView CoverImage { get; set; }

        public ImageView AddButton { get; set; }

        public ImageView ShareButton { get; set; }

        public RelativeLayout Invader { get; set; }

		public RelativeLayout Card { get; set; }

		public RelativeLayout BackGroundColor { get; set; }
		public RelativeLayout BackgroundCard { get; set; }

		/// <summary>
		/// ItemPosition is only stored for callers; the click handlers use the base Position
		/// instead.
		/// </summary>
		public int ItemPosition { get; set; }

		public ImageView ReorderImageView { get; set; }

		public ImageView AlphaImageView { get; set; }

		public ImageView RubbishImageView { get; set; }

		IColorsServices<Color> colorService;

        public ImageView OfflineCheck { get; set; }

        public bool IsEditable { get; set; }

        public bool IsAvailable { get; set; }

        public MusicListViewHolder(View parent, TextView songTitle, TextView artistName, RelativeLayout menuButton, ImageView coverImage, RelativeLayout invader, RelativeLayout card, RelativeLayout backGroundColor, ImageView menuImageButton, RelativeLayout backgroundCard, ImageView addButton, ImageView shareButton, ImageView reorderImageView, ImageView alphaImageView, ImageView rubbishImageView, ImageView offlineCheck, Action<MusicListViewHolder> showMenu, Action<int> addToPlaylist, Action<int> shareItem, Action<MusicListViewHolder> hideMenu, Action <int> removeFromPlayList, IColorsServices<Color> colorService) : base(parent)
		{
			SongTitle = songTitle;
			ArtistName = artistName;
			MenuButton = menuButton;
			CoverImage = coverImage;
			Invader = invader;
			Card = card;
			BackGroundColor = backGroundColor;
			MenuImageButton = menuImageButton;
			BackgroundCard = backgroundCard;
            AddButton = addButton;
            ShareButton = shareButton;
            OfflineCheck = offlineCheck;

            // Position is read when the tap happens, not when the holder is built, so a recycled
            // holder reports its current row.
            AddButton.Click += (sender, e) => { addToPlaylist(Position); };

            ShareButton.Click += (sender, e) => { shareItem(Position); };


            MenuButton.Click += (sender, e) => { showMenu(this); };
			MenuImageButton.Click += (sender, e) => { showMenu(this); };
			// Tapping the card closes the menu, while both menu views open it.
			Card.Click += (sender, e) => { hideMenu(this); };

			this.colorService = colorService;
			ReorderImageView = reorderImageView;
			AlphaImageView = alphaImageView;
			RubbishImageView = rubbishImageView;
			RubbishImageView.Click += (sender, e) => { removeFromPlayList(Position); };

            // DroidApplication.CurrentChannel must be set when the holder is built. Editable
            // channels get no share button.
            ShareButton.Visibility = DroidApplication.CurrentChannel.IsEditable ? ViewStates.Gone : ViewStates.Visible;

        }

		public void LoadImageUrl(string url)
		{
			// A null, empty or whitespace URL shows the placeholder drawable instead of starting a
			// Glide load.
			if (string.IsNullOrWhiteSpace(url))
			{
				this.CoverImage.SetImageResource(Resource.Drawable.placeholder_channel);
				return;
			}
			Com.Bumptech.Glide.Glide.With(DroidApplication.currentActivity).Load(url).Into(this.CoverImage);
		}


		public void SetSelected(bool isSelected)
		{
			// Unavailability overrides selection: unavailable rows are red whether selected or
			// not, selected available rows are Grey3, and the rest are White. IsAvailable defaults
			// to false, so it must be set before this call or every row turns red.
			if (isSelected || !IsAvailable)
			{
                string color = "Grey3";
				if (!IsAvailable)
					color = "mivalor_RedNotAvailable";

				this.BackgroundCard.SetBackgroundColor(colorService.GetColor(color));

			}
			else
			{
				this.BackgroundCard.SetBackgroundColor(colorService.GetColor("White"));
			}
		}
	}
}
