/*
 * Binds the create and edit channel screen's widgets and turns clicks into public events that a
 * controller subscribes to. It also exposes methods that fill in the name, description, color,
 * feeds, avatar and spinner state. The constructor looks up every widget, wires its handlers and
 * resolves the data manager, then runs InitializeViews, which localizes the labels, configures the
 * eight feed rows and loads the current channel image. Avatar updates end in
 * SetAddOrChangeImageText, which compares the shown bitmap against the default profile drawable
 * pixel by pixel to choose the add or change caption.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Support.V4.App;
using Bellalix.Models.Views;
using Mivalor.Factory;
using Mivalor.Logic.DataLogic;
using Android.Support.V7.Widget;
using Mivalor.Droid.Views.Adapters.CreateEditChannel;
using Mivalor.Logic.Factories;
using XLabs.Ioc;
using Android.Views;
using Android.Widget;
using Bellalix.Models.Channels;
using Mivalor.Droid.CustomControls;
using Mivalor.Droid.CustomControls.GlideListeners;
using Mivalor.Droid.Factory;
using Java.Util;
using Refractored.Controls;
using System.ComponentModel;
using Android.Support.V4.Content;
using Android.Graphics.Drawables;
using Android.Graphics;
using Android.Util;
using Bellalix.Models;
using Bellalix.Models.ModelClient;
using Bellalix.Utils.Tools;
using Com.Bumptech.Glide;
using Color = Android.Graphics.Color;

namespace Mivalor.Droid.Views.OnBoarding.CreateEditChannel
{
    public class CreateEditChannelView
    {
        /// <summary>
        /// Root layout; every widget below is looked up inside it.
        /// </summary>
        Android.Views.View view;
        readonly ImageView backButton;
        readonly TextView agreeCheckText;
        /// <summary>
        /// Public so the controller can read Checked when the user confirms.
        /// </summary>
        public CheckedTextView AgreeCheck { get; set; }
        readonly CircleImageView channelImage;
        readonly TextView titleLabel;
        readonly TextView addImageLabel;
        readonly TextView nameLabel;
        /// <summary>
        /// Public; its Text is the argument passed with OnCreateChannel.
        /// </summary>
        public EditText editName;
        readonly TextView descriptionTextView;
        readonly EditText descriptionEditText;
        readonly RecyclerView colorGallery;
        readonly TextView colorLabel;
        readonly RelativeLayout deleteButtonRelativeLayout;
        readonly TextView deleteButtonLabel;
        readonly LinearLayout connectedFeedsLayout;
        readonly TextView feedLabel;
        /// <summary>
        /// Rows for networks already connected; each row's button raises the matching
        /// OnRemove…Pressed event.
        /// </summary>
        readonly CreateEditChannelFeedItemView facebookFeed;
        readonly CreateEditChannelFeedItemView twitterFeed;
        readonly CreateEditChannelFeedItemView instagramFeed;
        readonly CreateEditChannelFeedItemView youtubeFeed;
        readonly LinearLayout addFeedsLayout;
        readonly TextView addFeedLabel;
        /// <summary>
        /// Rows offering to connect a network; each row's button raises the matching OnAdd…Pressed
        /// event.
        /// </summary>
        readonly CreateEditChannelFeedItemView addFacebookFeed;
        readonly CreateEditChannelFeedItemView addTwitterFeed;
        readonly CreateEditChannelFeedItemView addInstagramFeed;
        readonly CreateEditChannelFeedItemView addYoutubeFeed;
        /// <summary>
        /// Toggled through SetProgressBarVisibility.
        /// </summary>
        RelativeLayout spinner;
        readonly RelativeLayout okButton;
        TextView okButtonLabel;

        public EventHandler OnBackPress;
        public EventHandler OnDeleteChannel;
        /// <summary>
        /// Receives the agreement box's checked state after it has been toggled from the caption
        /// text.
        /// </summary>
        public EventHandler<bool> OnCheckBoxPressed;
        public EventHandler OnChannelImagePressed;
        public EventHandler OnAddFacebookPressed;
        public EventHandler OnAddTwitterPressed;
        public EventHandler OnAddInstagramPressed;
        public EventHandler OnAddYoutubePressed;
        public EventHandler OnRemoveFacebookPressed;
        public EventHandler OnRemoveTwitterPressed;
        public EventHandler OnRemoveInstagramPressed;
        public EventHandler OnRemoveYoutubePressed;
        public bool IsCommingFromModify { get; set; }
        /// <summary>
        /// Mirrors the description field, updated on every text change.
        /// </summary>
        public string Description { get; set; }
        public EventHandler<string> OnCreateChannel;

        /// <summary>
        /// Fallback source of the channel whose image LoadChannelImage shows.
        /// </summary>
        IDataManager dataManager;
        public CreateEditChannelView(Android.Views.View view)
        {
            this.view = view;

            this.titleLabel = this.view.FindViewById<TextView>(Resource.Id.titleLabel);

            this.addImageLabel = this.view.FindViewById<TextView>(Resource.Id.addImageLabel);

            this.nameLabel = this.view.FindViewById<TextView>(Resource.Id.nameLabel);

            this.editName = this.view.FindViewById<EditText>(Resource.Id.editName);

            this.descriptionTextView = this.view.FindViewById<TextView>(Resource.Id.description_textview_id);

            this.descriptionEditText = this.view.FindViewById<EditText>(Resource.Id.description_edittext_id);
            this.descriptionEditText.TextChanged += (sender, e) => this.Description = this.descriptionEditText.Text;


            //Delete button on modify channel
            this.deleteButtonRelativeLayout = this.view.FindViewById<RelativeLayout>(Resource.Id.deleteButton);
            this.deleteButtonLabel = this.view.FindViewById<TextView>(Resource.Id.deleteButtonLabel);
            // Invoked without a null check, unlike OnBackPress, so a subscriber must be attached
            // before the delete button is shown.
            this.deleteButtonRelativeLayout.Click += (sender, e) => OnDeleteChannel(sender, e);


            this.backButton = view.FindViewById<ImageView>(Resource.Id.backButton);
            this.backButton.Click += (sender, e) => OnBackPress?.Invoke(sender, e);

            // Hidden for creation; SetDeleteButton reveals both when an existing channel is
            // edited.
            this.deleteButtonRelativeLayout.Visibility = ViewStates.Gone;
            this.deleteButtonLabel.Visibility = ViewStates.Gone;

            this.AgreeCheck = this.view.FindViewById<CheckedTextView>(Resource.Id.agreeCheck);
            // Tapping the box itself only toggles it and raises no event, so OnCheckBoxPressed
            // reflects only taps on the caption text.
            this.AgreeCheck.Click += (sender, e) =>
            {
                this.AgreeCheck.Checked = !this.AgreeCheck.Checked;
            };

            this.agreeCheckText = this.view.FindViewById<TextView>(Resource.Id.agreeCheckText);
            this.agreeCheckText.Click += (sender, e) =>
            {
                this.AgreeCheck.Checked = !this.AgreeCheck.Checked;
                // The value sent is the state after toggling: an unchecked box becomes checked and
                // true is passed.
                OnCheckBoxPressed(sender, this.AgreeCheck.Checked);
            };

            this.channelImage = this.view.FindViewById<CircleImageView>(Resource.Id.channelImage);
            this.channelImage.Click += (sender, e) => OnChannelImagePressed(sender, e);


            this.colorGallery = this.view.FindViewById<RecyclerView>(Resource.Id.colorGallery);
            this.colorLabel = this.view.FindViewById<TextView>(Resource.Id.colorLabel);

            this.connectedFeedsLayout = this.view.FindViewById<LinearLayout>(Resource.Id.connectedFeedsLayout);
            this.feedLabel = this.view.FindViewById<TextView>(Resource.Id.feedLabel);
            // The same row class serves connected and add rows; InitializeViews gives them
            // different icons and text.
            this.facebookFeed = new CreateEditChannelFeedItemView(this.view.FindViewById(Resource.Id.facebookFeed));
            this.twitterFeed = new CreateEditChannelFeedItemView(this.view.FindViewById(Resource.Id.twitterFeed));
            this.instagramFeed = new CreateEditChannelFeedItemView(this.view.FindViewById(Resource.Id.instagramFeed));
            this.youtubeFeed = new CreateEditChannelFeedItemView(this.view.FindViewById(Resource.Id.youtubeFeed));

            this.addFeedsLayout = this.view.FindViewById<LinearLayout>(Resource.Id.addFeedsLayout);
            this.addFeedLabel = this.view.FindViewById<TextView>(Resource.Id.addFeedLabel);
            this.addFacebookFeed = new CreateEditChannelFeedItemView(this.view.FindViewById(Resource.Id.addFacebookFeed));
            this.addTwitterFeed = new CreateEditChannelFeedItemView(this.view.FindViewById(Resource.Id.addTwitterFeed));
            this.addInstagramFeed = new CreateEditChannelFeedItemView(this.view.FindViewById(Resource.Id.addInstagramFeed));
            this.addYoutubeFeed = new CreateEditChannelFeedItemView(this.view.FindViewById(Resource.Id.addYoutubeFeed));

            this.facebookFeed.OnButtonPressed += (sender, e) => OnRemoveFacebookPressed(sender, e);
            this.twitterFeed.OnButtonPressed += (sender, e) => OnRemoveTwitterPressed(sender, e);
            this.instagramFeed.OnButtonPressed += (sender, e) => OnRemoveInstagramPressed(sender, e);
            this.youtubeFeed.OnButtonPressed += (sender, e) => OnRemoveYoutubePressed(sender, e);

            this.addFacebookFeed.OnButtonPressed += (sender, e) => OnAddFacebookPressed(sender, e);
            this.addTwitterFeed.OnButtonPressed += (sender, e) => OnAddTwitterPressed(sender, e);
            this.addInstagramFeed.OnButtonPressed += (sender, e) => OnAddInstagramPressed(sender, e);
            this.addYoutubeFeed.OnButtonPressed += (sender, e) => OnAddYoutubePressed(sender, e);

            this.spinner = this.view.FindViewById<RelativeLayout>(Resource.Id.spinner);
            this.okButtonLabel = this.view.FindViewById<TextView>(Resource.Id.okButtonLabel);
            this.okButton = this.view.FindViewById<RelativeLayout>(Resource.Id.okButton);
            this.okButton.Click += (sender, e) =>
            {
                // Refreshed right before the event so a handler reading Description sees the
                // field's current text.
                this.Description = this.descriptionEditText.Text;
                this.OnCreateChannel(sender, this.editName.Text);
            };
            // Resolved before InitializeViews because LoadChannelImage, called from it, falls back
            // to the data manager's profile when no current channel is set.
            dataManager = Resolver.Resolve<IDataManager>();
            InitializeViews();
            // The OK button starts hidden; nothing in the constructor shows it again.
            this.okButton.Visibility = ViewStates.Gone;
        }



        /// <summary>
        /// Shows a locally picked bitmap and refreshes the add or change caption against it.
        /// </summary>
        public void UpdateAvatar(Bitmap bitmap)
        {
            this.channelImage.SetImageBitmap(bitmap);
            SetAddOrChangeImageText();
        }

        /// <summary>
        /// Runs on the UI thread so it can be called from background work. Glide loads into a new
        /// ImageView sized to 48% of screen width (about 518 px on a 1080 px wide screen) that is
        /// not added to any layout; the visible avatar is reached only through the callback, which
        /// is handed channelImage and addImageLabel. The 320x320 placeholder is used both while
        /// loading and on error.
        /// </summary>
        public void UpdateAvatar(string imageUrl)
        {
            ((Activity)DroidApplication.currentActivity).RunOnUiThread(() =>
            {
                var imageView = new ImageView(DroidApplication.currentActivity);
                imageView.LayoutParameters = new ViewGroup.LayoutParams((int)(0.48f * Bellalix.Utils.Tools.App.ScreenWidth), (int)(0.48f * Bellalix.Utils.Tools.App.ScreenWidth));
                var finishedCallBack = new ImageLoadFinishedCallBack(imageView, imageUrl, this.addImageLabel);
                finishedCallBack.SetImage(channelImage, addImageLabel);
                Glide.With(DroidApplication.currentActivity)
                    .Load(imageUrl)
                    .Placeholder(Resource.Drawable.placeholder_320_x_320)
                    .Listener(finishedCallBack)
                    .Error(Resource.Drawable.placeholder_320_x_320)
                    .DontAnimate()
                    .Into(imageView);
            });
        }

        /// <summary>
        /// Attaches the color adapter and preselects the entry that matches color in
        /// ColorsFactory.ColorList, which must be a List&lt;string&gt; for the cast to succeed. A
        /// color that is not in the list leaves nothing preselected. Caching 20 item views keeps
        /// bound swatches around while scrolling.
        /// </summary>
        public void SetRecyclerViewAdapter(LinearLayoutManager linearLayoutManager, CreateChannelColorAdapter adapter, string color)
        {
            this.colorGallery.SetLayoutManager(linearLayoutManager);
            this.colorGallery.HasFixedSize = true;
            this.colorGallery.SetAdapter(adapter);
            this.colorGallery.SetItemViewCacheSize(20);
            this.colorGallery.DrawingCacheEnabled = true;
            this.colorGallery.DrawingCacheQuality = DrawingCacheQuality.High;
            // Case-insensitive: "Blue" and "blue" find the same index, and no match gives -1.
            int selectedItem = ((List<string>)ColorsFactory.ColorList).FindIndex(c => c.ToLower() == color.ToLower());
            if (selectedItem != -1)
                adapter.SetItemSelected(selectedItem);
        }

        /// <summary>
        /// Clears the check icon on every child currently attached to the gallery, then sets it on
        /// the holder at position; rows outside the attached children are not touched here.
        /// </summary>
        public void UpdateColor(string color, int position)
        {
            for (int i = 0; i < this.colorGallery.ChildCount; i++)
            {
                // The cast expects every child to be a ColorSelectorViewHolder.
                var viewHolder = this.colorGallery.GetChildViewHolder(this.colorGallery.GetChildAt(i)) as Mivalor.Droid.Views.OnBoarding.CreateEditChannel.CustomizeChannel.ViewHolder.ColorSelectorViewHolder;
                viewHolder.SetCheckIcon(false);
            }
            var viewHolderSelected = this.colorGallery.FindViewHolderForLayoutPosition(position) as Mivalor.Droid.Views.OnBoarding.CreateEditChannel.CustomizeChannel.ViewHolder.ColorSelectorViewHolder;
            viewHolderSelected.SetCheckIcon(true);
        }
        
        /// <summary>
        /// Rebuilds the feed rows from scratch: all connected rows are hidden and all add rows
        /// shown, then each feed switches its network from the add row to the connected row with
        /// the account name. Example: Facebook and YouTube feeds leave both sections visible, with
        /// two connected rows and Twitter and Instagram add rows; four feeds hide the add section
        /// entirely.
        /// </summary>
        public void ShowConnectedFeeds(IEnumerable<Feed> feeds)
        {
            // The count is read through ICollection, so feeds is expected to be a collection such
            // as a list rather than a lazy sequence.
            var feedCount = feeds as ICollection<Feed>;

            this.connectedFeedsLayout.Visibility = feedCount.Count > 0 ? ViewStates.Visible : ViewStates.Gone;

            // Four is the number of networks handled below, so exactly four feeds leaves nothing
            // to add.
            this.addFeedsLayout.Visibility = feedCount.Count == 4 ? ViewStates.Gone : ViewStates.Visible;

            this.facebookFeed.Visibility = ViewStates.Gone;
            this.twitterFeed.Visibility = ViewStates.Gone;
            this.instagramFeed.Visibility = ViewStates.Gone;
            this.youtubeFeed.Visibility = ViewStates.Gone;
            this.addFacebookFeed.Visibility = ViewStates.Visible;
            this.addTwitterFeed.Visibility = ViewStates.Visible;
            this.addInstagramFeed.Visibility = ViewStates.Visible;
            this.addYoutubeFeed.Visibility = ViewStates.Visible;

            // Networks outside the four cases are ignored; a second feed of the same network
            // overwrites the first one's name.
            foreach (var feed in feeds)
            {
                switch (feed.SocialNetwork)
                {
                    case SocialNetworkType.Facebook:
                        this.addFacebookFeed.Visibility = ViewStates.Gone;
                        this.facebookFeed.Visibility = ViewStates.Visible;
                        this.facebookFeed.SetEditText(feed.UserName);
                        break;
                    case SocialNetworkType.Twitter:
                        this.addTwitterFeed.Visibility = ViewStates.Gone;
                        this.twitterFeed.Visibility = ViewStates.Visible;
                        this.twitterFeed.SetEditText(feed.UserName);
                        break;
                    case SocialNetworkType.Instagram:
                        this.addInstagramFeed.Visibility = ViewStates.Gone;
                        this.instagramFeed.Visibility = ViewStates.Visible;
                        this.instagramFeed.SetEditText(feed.UserName);
                        break;
                    case SocialNetworkType.YouTube:
                        this.addYoutubeFeed.Visibility = ViewStates.Gone;
                        this.youtubeFeed.Visibility = ViewStates.Visible;
                        this.youtubeFeed.SetEditText(feed.UserName);
                        break;
                }
            }
        }

        /// <summary>
        /// Only shows add rows for networks with no feed; rows for connected networks are left as
        /// they are, not hidden. SingleOrDefault throws if feeds holds two feeds of the same
        /// network.
        /// </summary>
        public void ShowAddFeeds(IEnumerable<Feed> feeds)
        {
            var facebook = feeds.Where(sn => sn.SocialNetwork == SocialNetworkType.Facebook).SingleOrDefault();
            if (facebook == null)
                this.addFacebookFeed.Visibility = ViewStates.Visible;

            var Twitter = feeds.Where(sn => sn.SocialNetwork == SocialNetworkType.Twitter).SingleOrDefault();
            if (Twitter == null)
                this.addTwitterFeed.Visibility = ViewStates.Visible;

            var instagram = feeds.Where(sn => sn.SocialNetwork == SocialNetworkType.Instagram).SingleOrDefault();
            if (instagram == null)
                this.addInstagramFeed.Visibility = ViewStates.Visible;

            var youtube = feeds.Where(sn => sn.SocialNetwork == SocialNetworkType.YouTube).SingleOrDefault();
            if (youtube == null)
                this.addYoutubeFeed.Visibility = ViewStates.Visible;
        }

        /// <summary>
        /// Posts to the UI thread, so callers on background threads can toggle the spinner.
        /// </summary>
        public void SetProgressBarVisibility(ViewStates viewState)
        {
            ((Activity)DroidApplication.currentActivity).RunOnUiThread(() =>
            {
                this.spinner.Visibility = viewState;
            });
        }

        #region UpdateViews

        public void EditPageTitle(string title)
        {
            this.titleLabel.Text = title;
        }

        public void EditButtonText(string text)
        {
            this.okButtonLabel.Text = text;
        }

        public void SetChannelName(string channelName)
        {
            this.editName.Text = channelName;
        }

        /// <summary>
        /// Shows the description read-only; SetChannelDescriptionModify is the editable
        /// counterpart.
        /// </summary>
        public void SetChannelDescription(string description)
        {
            this.descriptionEditText.Text = description;
            this.descriptionEditText.Enabled = false;
        }

        /// <summary>
        /// Reveals the delete button hidden in the constructor and gives its label the same font
        /// and localized text as the other labels.
        /// </summary>
        public void SetDeleteButton()
        {
            this.deleteButtonRelativeLayout.Visibility = ViewStates.Visible;
            this.deleteButtonLabel.Visibility = ViewStates.Visible;
            Android.Graphics.TypefaceStyle style = Android.Graphics.TypefaceStyle.Normal;
            deleteButtonLabel.SetTypeface(Fonts.Get(FontType.ARIAL), style);
            ILocalize local = Resolver.Resolve<ILocalize>();
            deleteButtonLabel.Text = local.GetString("Delete");
        }
        public void SetChannelNameModify(string channelName)
        {
            this.editName.Text = channelName;
        }

        public void SetChannelDescriptionModify(string description)
        {
            this.descriptionEditText.Text = description;
            this.descriptionEditText.Enabled = true;
        }

        /// <summary>
        /// Shows or hides the checkbox and its caption together.
        /// </summary>
        public void SetAgreeCheckVisibility(ViewStates viewState)
        {
            this.AgreeCheck.Visibility = viewState;
            this.agreeCheckText.Visibility = viewState;
        }
        #endregion
        /// <summary>
        /// Sets both feed sections at once; a later ShowConnectedFeeds recomputes them from the
        /// feed list.
        /// </summary>
        public void SetFeedsVisibility(ViewStates viewState)
        {
            this.connectedFeedsLayout.Visibility = viewState;
            this.addFeedsLayout.Visibility = viewState;
        }

        /// <summary>
        /// Takes DroidApplication.CurrentChannel, falling back to the data manager's profile. Local
        /// image bytes win over a URL; if both are null nothing is drawn and the caption is not
        /// refreshed. With no channel at all, only the caption is refreshed.
        /// </summary>
        public void LoadChannelImage()
        {
            var channel = DroidApplication.CurrentChannel;
            if (channel == null && dataManager != null)
            {
                channel = dataManager.Profile;
            }
            if (channel != null)
            {
                if (channel.ImageLocal != null)
                {
                    ((Activity)DroidApplication.currentActivity).RunOnUiThread(() =>
                    {
                        // Any exception while decoding or displaying is caught, leaving the
                        // current image and caption unchanged.
                        try
                        {
                            var image = BitmapFactory.DecodeByteArray(channel.ImageLocal, 0, channel.ImageLocal.Length);
                            DisplayMetrics displaymetrics = new DisplayMetrics();
                            this.channelImage.SetMinimumHeight(displaymetrics.HeightPixels);
                            this.channelImage.SetMinimumWidth(displaymetrics.WidthPixels);
                            this.channelImage.SetImageBitmap(image);
                            SetAddOrChangeImageText();
                        }
                        catch (Exception e)
                        {
                            string s = e.Message;
                        }
                    });
                }
                else if (channel.ImageUrl != null)
                {
                    var imageView = new ImageView(DroidApplication.currentActivity);
                    // Glide's target is a detached 300x300 px view; as in UpdateAvatar, the
                    // visible avatar is updated through the callback.
                    imageView.LayoutParameters = new ViewGroup.LayoutParams(300, 300);


                    var finishedCallBack = new ImageLoadFinishedCallBack(imageView, channel.ImageUrl, this.addImageLabel);
                    finishedCallBack.SetImage(channelImage, addImageLabel);

                    // An empty or whitespace URL is not requested; the placeholder is set directly
                    // instead.
                    if (string.IsNullOrWhiteSpace(channel.ImageUrl))
                    {
                        this.channelImage.SetImageResource(Resource.Drawable.placeholder_320_x_320);
                        SetAddOrChangeImageText();
                    }
                    else
                    {
                        // The URL is first converted by ImageFormatService to the QuearterHD
                        // resolution format.
                        Glide.With(DroidApplication.currentActivity)
                      .Load(Bellalix.Utils.Tools.ImageFormatService.ToSpecificFormat(channel.ImageUrl, ResolutionType.QuearterHD))
                      .Placeholder(Resource.Drawable.placeholder_320_x_320)
                      .Listener(finishedCallBack)
                      .Error(Resource.Drawable.placeholder_320_x_320)
                      .DontAnimate()
                      .Into(imageView);
                    }

                }
            }
            else
                SetAddOrChangeImageText();
        }

        #region Private Methods

        /// <summary>
        /// Sets fonts and localized text on every label. Connected rows get a close icon and blank
        /// text, which ShowConnectedFeeds later fills with names, and add rows get an add icon and
        /// a localized prompt. The channel image loads last. Must run only after every field is
        /// assigned in the constructor.
        /// </summary>
        private void InitializeViews()
        {

            this.SetTextView(this.addImageLabel, "AddImageText");
            // Section headers pass true so they are upper-cased after localization.
            this.SetTextView(this.nameLabel, "NameText", true);
            this.SetEditText(this.editName, "EnterChannelNameText");
            this.SetTextView(this.descriptionTextView, "CreateEditChannelDescription");
            this.SetTextView(this.colorLabel, "BackgroundText", true);
            this.SetTextView(this.feedLabel, "ConnectedFeedsLabel", true);
            this.SetTextView(this.addFeedLabel, "AddFeed", true);
            this.SetTextView(this.agreeCheckText, "GetStartChannelAgreeTermnsAndConditions");

            this.facebookFeed.SetView(SocialNetworkType.Facebook, FeedIconType.Close, "");
            this.twitterFeed.SetView(SocialNetworkType.Twitter, FeedIconType.Close, "");
            this.instagramFeed.SetView(SocialNetworkType.Instagram, FeedIconType.Close, "");
            this.youtubeFeed.SetView(SocialNetworkType.YouTube, FeedIconType.Close, "");

            var local = Resolver.Resolve<ILocalize>();

            this.addFacebookFeed.SetView(SocialNetworkType.Facebook, FeedIconType.Add, local.GetString("YourFacebookAccountText"));
            this.addTwitterFeed.SetView(SocialNetworkType.Twitter, FeedIconType.Add, local.GetString("YourTwitterAccountText"));
            this.addInstagramFeed.SetView(SocialNetworkType.Instagram, FeedIconType.Add, local.GetString("YourInstagramAccountText"));
            this.addYoutubeFeed.SetView(SocialNetworkType.YouTube, FeedIconType.Add, local.GetString("YourYoutubeAccountText"));
            this.descriptionEditText.Hint = local.GetString("EnterDescriptionText");
            LoadChannelImage();
        }

        /// <summary>
        /// Applies the Arial face and the localized string for resourceStringName; with upperCase
        /// the result is upper-cased, so "Name" becomes "NAME", and a null text stays null.
        /// </summary>
        private void SetTextView(TextView textView, string resourceStringName, bool upperCase = false)
        {
            Android.Graphics.TypefaceStyle style = Android.Graphics.TypefaceStyle.Normal;
            textView.SetTypeface(Fonts.Get(FontType.ARIAL), style);
            ILocalize local = Resolver.Resolve<ILocalize>();
            textView.Text = local.GetString(resourceStringName);
            if (upperCase)
            {
                textView.Text = textView.Text?.ToUpper();
            }
        }
        /// <summary>
        /// Works like SetTextView but sets the hint, leaving the typed text alone.
        /// </summary>
        private void SetEditText(EditText editText, string resourceStringName, bool upperCase = false)
        {
            Android.Graphics.TypefaceStyle style = Android.Graphics.TypefaceStyle.Normal;
            editText.SetTypeface(Fonts.Get(FontType.ARIAL), style);
            ILocalize local = Resolver.Resolve<ILocalize>();
            editText.Hint = local.GetString(resourceStringName);
            if (upperCase)
            {
                editText.Hint = editText.Hint?.ToUpper();
            }
        }

        /// <summary>
        /// Shows AddImageText while the avatar still matches the default profile drawable and
        /// ChangeImageText otherwise. Both drawables are cast to BitmapDrawable, so the avatar must
        /// hold a bitmap at this point.
        /// </summary>
        private void SetAddOrChangeImageText()
        {
            if (this.addImageLabel != null)
            {
                var local = Resolver.Resolve<ILocalize>();
                var defaultDrawable = ContextCompat.GetDrawable(DroidApplication.currentActivity, Resource.Drawable.profile);
                var drawable = this.channelImage.Drawable;

                Bitmap bitmap1 = ((BitmapDrawable)defaultDrawable).Bitmap;
                Bitmap bitmap2 = ((BitmapDrawable)drawable).Bitmap;

                if (Compare(bitmap1, bitmap2))
                    SetTextView(this.addImageLabel, "AddImageText");
                else
                    SetTextView(this.addImageLabel, "ChangeImageText");
            }
        }

        /// <summary>
        /// Returns true only when both sizes and every pixel match; two 100x100 bitmaps fill arrays
        /// of 10,000 ARGB ints each. Different sizes return false without reading any pixels.
        /// </summary>
        private bool Compare(Bitmap b1, Bitmap b2)
        {
            if (b1.Width == b2.Width
                && b1.Height == b2.Height)
            {
                int[] pixels1 = new int[b1.Width * b1.Height];
                int[] pixels2 = new int[b2.Width * b2.Height];

                b1.GetPixels(pixels1, 0, b1.Width, 0, 0, b1.Width, b1.Height);
                b2.GetPixels(pixels2, 0, b2.Width, 0, 0, b2.Width, b2.Height);
                if (Arrays.Equals(pixels1, pixels2))
                {
                    return true;
                }
                return false;
            }
            else
                return false;
        }

        #endregion
    }
}
