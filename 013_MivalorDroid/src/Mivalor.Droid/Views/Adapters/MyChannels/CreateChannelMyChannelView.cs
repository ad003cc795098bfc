/*
 * Wraps an inflated create/edit-channel layout so an owning screen can fill it in and react to
 * taps. The constructor looks up every child view, wires Android clicks and feed-row buttons to
 * the public EventHandler fields, and then localizes labels through InitializeViews. The owner
 * drives the screen through setters such as Load, SetRecyclerViewAdapter, AddFeeds,
 * ShowConnectedFeeds and the avatar methods, and user actions come back through OnCreateChannel,
 * OnDeleteSocial and the add/remove feed handlers. The click lambdas call those handler fields
 * directly, so each handler must be assigned before its control can be tapped. Remote avatars are
 * loaded by Glide into an off-screen ImageView whose load listener is built around channelImage.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Android.Renderscripts;
using Android.OS;
using Android.Support.V4.App;
using Android.Support.V7.Widget;
using Android.Text;
using Android.Views;
using Android.Widget;
using Com.Bumptech.Glide;
using Mivalor.Droid.CustomControls.GlideListeners;
using Mivalor.Droid.Factory;
using Mivalor.Droid.Views.Adapters.CreateEditChannel;
using Mivalor.Droid.Views.OnBoarding.CreateEditChannel;
using Mivalor.Droid.Views.OnBoarding.CreateEditChannel.CustomizeChannel.ViewHolder;
using Mivalor.Factory;
using Mivalor.Logic.DataLogic;
using Refractored.Controls;
using Android.Graphics;
using Android.Util;
using Bellalix.Models;
using Bellalix.Models.Channels;
using Bellalix.Models.ModelClient;
using Bellalix.Models.Server.Channels;
using Bellalix.Models.Views;
using Bellalix.Utils.Tools;
using XLabs.Ioc;
using Mivalor.Logic.Factories;
using Plugin.Geolocator;

namespace Mivalor.Droid.Views.Adapters.MyChannels
{
    /// <summary>
    /// Holds no Android lifecycle of its own; it only keeps references into the view tree passed to
    /// the constructor and must be used from code that owns that tree.
    /// </summary>
    public class CreateChannelMyChannelView
    {
        public bool IsCommingFromModify { get; set; }
        /// <summary>
        /// Raised from the back button's click with the click's own sender and arguments.
        /// </summary>
        public EventHandler OnBackPress;
        public EventHandler OnDeleteChannel;
        public EventHandler<bool> OnCheckBoxPressed;
        private View view;
        private readonly ImageView backButton;
        private readonly CheckedTextView agreeCheck;
        private readonly CircleImageView channelImage;
        private readonly TextView titleLabel;
        private readonly TextView addImageLabel;
        private readonly TextView nameLabel;
        private readonly EditText editName;
        private readonly RecyclerView colorGallery;  
        private readonly TextView colorLabel;
        private readonly RelativeLayout deleteButtonRelativeLayout;
        private readonly TextView deleteButtonLabel;
        private readonly TextView descriptionTextView;
        private readonly EditText descriptionEditText;
        /// <summary>
        /// Copied from descriptionEditText right before OnCreateChannel fires, so a handler can
        /// read the current description inside that same callback.
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// Raised when the circular channel avatar is tapped.
        /// </summary>
        public EventHandler OnChannelImagePressed;

        /// <summary>
        /// Container for the four fixed per-network rows that ShowConnectedFeeds shows or hides,
        /// one row per network type.
        /// </summary>
        private readonly LinearLayout connectedFeedsLayout;
        private readonly TextView feedLabel;
        private readonly CreateEditChannelFeedItemView facebookFeed;
        private readonly CreateEditChannelFeedItemView twitterFeed;
        private readonly CreateEditChannelFeedItemView instagramFeed;
        private readonly CreateEditChannelFeedItemView youtubeFeed;

        /// <summary>
        /// Container for the four "add" rows; ShowConnectedFeeds hides the add row of each network
        /// that already has a connected feed.
        /// </summary>
        private readonly LinearLayout addFeedsLayout;
        private readonly TextView addFeedLabel;
        private readonly CreateEditChannelFeedItemView addFacebookFeed;
        private readonly CreateEditChannelFeedItemView addTwitterFeed;
        private readonly CreateEditChannelFeedItemView addInstagramFeed;
        private readonly CreateEditChannelFeedItemView addYoutubeFeed;

        /// <summary>
        /// Raised by the matching add row's button; the sender and args come from the feed item
        /// view.
        /// </summary>
        public EventHandler OnAddFacebookPressed;
        public EventHandler OnAddTwitterPressed;
        public EventHandler OnAddInstagramPressed;
        public EventHandler OnAddYoutubePressed;

        /// <summary>
        /// Raised by the matching connected row's button, one handler per network type.
        /// </summary>
        public EventHandler OnRemoveFacebookPressed;
        public EventHandler OnRemoveTwitterPressed;
        public EventHandler OnRemoveInstagramPressed;
        public EventHandler OnRemoveYoutubePressed;

        /// <summary>
        /// Six positional slots filled in list order by AddFeeds; the slot position is what
        /// OnDeleteSocial reports, not the network type.
        /// </summary>
        private CreateEditChannelFeedItemView firstFeed;
        private CreateEditChannelFeedItemView secondFeed;
        private CreateEditChannelFeedItemView thirdFeed;
        private CreateEditChannelFeedItemView fourFeed, fiveFeed, sixFeed;

        /// <summary>
        /// Receives the click sender and the current text of the name field.
        /// </summary>
        public EventHandler<string> OnCreateChannel;
        /// <summary>
        /// Carries a zero-based slot index from 0 to 5; the sender argument is EventArgs.Empty
        /// rather than this view.
        /// </summary>
        public EventHandler<int> OnDeleteSocial;
        /// <summary>
        /// Progress overlay toggled through SetProgressBarVisibility.
        /// </summary>
        private RelativeLayout spinner;
        private readonly RelativeLayout okButton;
        private TextView okButtonLabel;
        private IDataManager dataManager;
        /// <summary>
        /// Set by Load; holds the channel whose name, description and image were last shown.
        /// </summary>
        Channel channel;
        /// <summary>
        /// The list last passed to AddFeeds; the reference is stored as given, so later changes to
        /// that list are seen here.
        /// </summary>
        private List<SocialNetwork> socialNetworkFeeds;

        /// <summary>
        /// The view must be the inflated layout that contains every id looked up below;
        /// FindViewById returns null for a missing id, and the member access that follows would
        /// then throw.
        /// </summary>
        public CreateChannelMyChannelView(View view)
        {
            this.view = view; 
            titleLabel = this.view.FindViewById<TextView>(Resource.Id.titleLabel);                        
            addImageLabel = this.view.FindViewById<TextView>(Resource.Id.addImageLabel);
            nameLabel = this.view.FindViewById<TextView>(Resource.Id.nameLabel);

            editName = this.view.FindViewById<EditText>(Resource.Id.editName);

            deleteButtonRelativeLayout = this.view.FindViewById<RelativeLayout>(Resource.Id.deleteButton);
            deleteButtonLabel = this.view.FindViewById<TextView>(Resource.Id.deleteButtonLabel);

            descriptionTextView = this.view.FindViewById<TextView>(Resource.Id.description_textview_id);
            descriptionEditText = this.view.FindViewById<EditText>(Resource.Id.description_edittext_id);

            // Forwards the tap straight to OnDeleteChannel with the original sender and arguments.
            deleteButtonRelativeLayout.Click += (sender, e) =>
            {
                OnDeleteChannel(sender, e);
            };

            backButton = this.view.FindViewById<ImageView>(Resource.Id.backButton);
            backButton.Click += (sender, e) =>
            {
                OnBackPress(sender, e);
            };

            // Delete is hidden by default; SetDeleteButton reveals it for edit mode.
            deleteButtonRelativeLayout.Visibility = ViewStates.Gone;
            deleteButtonLabel.Visibility = ViewStates.Gone;

            agreeCheck = this.view.FindViewById<CheckedTextView>(Resource.Id.agreeCheck);

            // Generic slots wrapping RelativeLayouts; they get their network type and title only
            // when AddFeeds fills them.
            firstFeed = new CreateEditChannelFeedItemView(this.view.FindViewById<RelativeLayout>(Resource.Id.firstFeed));
            secondFeed = new CreateEditChannelFeedItemView(this.view.FindViewById<RelativeLayout>(Resource.Id.secondFeed));
            thirdFeed = new CreateEditChannelFeedItemView(this.view.FindViewById<RelativeLayout>(Resource.Id.thirdFeed));
            fourFeed = new CreateEditChannelFeedItemView(this.view.FindViewById<RelativeLayout>(Resource.Id.fourFeed));
            fiveFeed = new CreateEditChannelFeedItemView(this.view.FindViewById<RelativeLayout>(Resource.Id.fiveFeed));
            sixFeed = new CreateEditChannelFeedItemView(this.view.FindViewById<RelativeLayout>(Resource.Id.sixFeed));

            channelImage = this.view.FindViewById<CircleImageView>(Resource.Id.channelImage);
            channelImage.Click += (sender, e) =>
            {
                OnChannelImagePressed(sender, e);
            };

            colorGallery = this.view.FindViewById<RecyclerView>(Resource.Id.colorGallery);
            colorLabel = this.view.FindViewById<TextView>(Resource.Id.colorLabel);
            

            connectedFeedsLayout = this.view.FindViewById<LinearLayout>(Resource.Id.connectedFeedsLayout);
            feedLabel = this.view.FindViewById<TextView>(Resource.Id.feedLabel);

            // Fixed rows, one per network, whose text is set by ShowConnectedFeeds.
            facebookFeed = new CreateEditChannelFeedItemView(this.view.FindViewById<View>(Resource.Id.facebookFeed));
            twitterFeed = new CreateEditChannelFeedItemView(this.view.FindViewById<View>(Resource.Id.twitterFeed));
            instagramFeed = new CreateEditChannelFeedItemView(this.view.FindViewById<View>(Resource.Id.instagramFeed));
            youtubeFeed = new CreateEditChannelFeedItemView(this.view.FindViewById<View>(Resource.Id.youtubeFeed));

            addFeedsLayout = this.view.FindViewById<LinearLayout>(Resource.Id.addFeedsLayout);
            addFeedLabel = this.view.FindViewById<TextView>(Resource.Id.addFeedLabel);


            addFacebookFeed = new CreateEditChannelFeedItemView(this.view.FindViewById<View>(Resource.Id.addFacebookFeed));
            addTwitterFeed = new CreateEditChannelFeedItemView(this.view.FindViewById<View>(Resource.Id.addTwitterFeed));
            addInstagramFeed = new CreateEditChannelFeedItemView(this.view.FindViewById<View>(Resource.Id.addInstagramFeed));
            addYoutubeFeed = new CreateEditChannelFeedItemView(this.view.FindViewById<View>(Resource.Id.addYoutubeFeed));

            // Each connected row's button maps to the remove event of that row's network.
            facebookFeed.OnButtonPressed += (sender, e) =>
            {
                OnRemoveFacebookPressed(sender, e);
            };

            twitterFeed.OnButtonPressed += (sender, e) =>
            {
                OnRemoveTwitterPressed(sender, e);
            };

            instagramFeed.OnButtonPressed += (sender, e) =>
            {
                OnRemoveInstagramPressed(sender, e);
            };

            youtubeFeed.OnButtonPressed += (sender, e) =>
            {
                OnRemoveYoutubePressed(sender, e);
            };

            // Each add row's button maps to the add event of that row's network.
            addFacebookFeed.OnButtonPressed += (sender, e) =>
            {
                OnAddFacebookPressed(sender, e);
            };

            addTwitterFeed.OnButtonPressed += (sender, e) =>
            {
                OnAddTwitterPressed(sender, e);
            };

            addInstagramFeed.OnButtonPressed += (sender, e) =>
            {
                OnAddInstagramPressed(sender, e);
            };

            addYoutubeFeed.OnButtonPressed += (sender, e) =>
            {
                OnAddYoutubePressed(sender, e);
            };

            spinner = this.view.FindViewById<RelativeLayout>(Resource.Id.spinner);
            okButtonLabel = this.view.FindViewById<TextView>(Resource.Id.okButtonLabel);
            okButton = this.view.FindViewById<RelativeLayout>(Resource.Id.okButton);
            // The description is captured into Description before OnCreateChannel runs, so the
            // handler sees both values from the same tap.
            okButton.Click += (sender, e) =>
            {
                this.Description = this.descriptionEditText.Text;
                OnCreateChannel(sender, editName.Text);
            };

            // Runs after every field above is assigned, because it sets fonts, text and visibility
            // on those views.
            InitializeViews();

            // Resolves the data manager from the XLabs IoC container once per view instance.
            this.dataManager = Resolver.Resolve<IDataManager>();
            if (this.channel != null)
                this.Load(this.channel);
           
        }

        /// <summary>
        /// Fills the name, the description and the avatar. A non-empty ImageUrl takes precedence
        /// over ImageLocal; when neither is set, the avatar is left as it was. A null Description
        /// leaves any text already in the field.
        /// </summary>
        public void Load(Channel channel)
        {
            
            this.channel = channel;
            if (editName != null && this.channel != null)
            {
                editName.Text = channel.Name;
                if (channel.Description != null)
                {
                    descriptionEditText.Text = channel.Description;
                }
                if (!string.IsNullOrEmpty(channel.ImageUrl))
                {
                    // Requests the 1024x1024 variant of the stored image URL.
                    string imageUrl = Bellalix.Utils.Tools.ImageFormatService.ToSpecificFormat(channel.ImageUrl, ResolutionType.High1024x1024);
                    ImageView imageView = new ImageView(DroidApplication.currentActivity);
                    // The off-screen target is square at 48% of the screen width; for example, a
                    // width of 1080 gives 518.4, which the int cast truncates to 518 pixels per
                    // side.
                    imageView.LayoutParameters = new ViewGroup.LayoutParams((int)(Bellalix.Utils.Tools.App.ScreenWidth * 0.48), (int)(Bellalix.Utils.Tools.App.ScreenWidth * 0.48));
                    // The listener is built from the off-screen view and the URL, and SetImage
                    // hands it channelImage, the visible avatar.
                    ImageLoadFinishedCallBack imageLoadFinishedCallBack = new ImageLoadFinishedCallBack(imageView, imageUrl);
                    imageLoadFinishedCallBack.SetImage(channelImage);
                    // The same drawable serves as placeholder and error image; DontAnimate turns
                    // off Glide's transition when the image appears.
                    Glide.With(DroidApplication.currentActivity).Load(imageUrl).Placeholder(Resource.Drawable.placeholder_320_x_320).Listener(imageLoadFinishedCallBack).Error(Resource.Drawable.placeholder_320_x_320).DontAnimate().Into(imageView);
                }
                else if (channel.ImageLocal != null)
                {
                    // Decoding and setting the bitmap are posted to the UI thread; the whole byte
                    // array, from offset 0 to its length, is decoded.
                    DroidApplication.currentActivity.RunOnUiThread(() =>
                    {
                        try
                        {
                            var image = BitmapFactory.DecodeByteArray(channel.ImageLocal, 0, channel.ImageLocal.Length);
                            DisplayMetrics displayMetrics = new DisplayMetrics();
                            channelImage.SetMinimumHeight(displayMetrics.HeightPixels);
                            channelImage.SetMinimumWidth(displayMetrics.WidthPixels);
                            channelImage.SetImageBitmap(image);

                        }
                        catch (System.Exception ex)
                        {
                            string exceptionMessage = ex.Message;
                        }
                       
                    });
                }
            }
           
        }

        /// <summary>
        /// Sets the bitmap directly without marshalling, so the caller must already be on the UI
        /// thread.
        /// </summary>
        public void UpdateAvatar(Bitmap bitmap)
        {
            channelImage.SetImageBitmap(bitmap);
        }

        /// <summary>
        /// Shows a description that the user cannot edit.
        /// </summary>
        public void SetChannelDescription(string description)
        {
            descriptionEditText.Text = description;
            descriptionEditText.Enabled = false;
        }

        /// <summary>
        /// Shows a description and leaves the field editable.
        /// </summary>
        public void SetChannelDescriptionModify(string description)
        {
            descriptionEditText.Text = description;
            descriptionEditText.Enabled = true;
        }

        /// <summary>
        /// Posted to the UI thread. The current channel's image is shown first through
        /// LoadChannelImage, and then the given URL is loaded as passed, without the 1024x1024
        /// formatting used by Load.
        /// </summary>
        public void UpdateAvatar(string imageUrl)
        {
            DroidApplication.currentActivity.RunOnUiThread(() =>
            {
                ImageView imageView = new ImageView(DroidApplication.currentActivity);
                imageView.LayoutParameters = new ViewGroup.LayoutParams((int)(Bellalix.Utils.Tools.App.ScreenWidth * 0.48), (int)(Bellalix.Utils.Tools.App.ScreenWidth * 0.48));
                ImageLoadFinishedCallBack imageLoadFinishedCallBack = new ImageLoadFinishedCallBack(imageView, imageUrl);
                LoadChannelImage();
                Glide.With(DroidApplication.currentActivity).Load(imageUrl).Placeholder(Resource.Drawable.placeholder_320_x_320).Listener(imageLoadFinishedCallBack).Error(Resource.Drawable.placeholder_320_x_320).DontAnimate().Into(imageView);
            });
        }

        /// <summary>
        /// Configures the color strip and preselects the entry that matches color. The item-view
        /// cache keeps up to 20 off-screen items. Matching ignores case, so "#FF00AA" selects a
        /// stored "#ff00aa". ColorsFactory.ColorList must really be a List&lt;string&gt; for the
        /// cast to succeed, and color must be non-null when the list has entries.
        /// </summary>
        public void SetRecyclerViewAdapter(LinearLayoutManager linearLayoutManager, CreateChannelColorAdapter adapter, string color)
        {
            colorGallery.SetLayoutManager(linearLayoutManager);
            colorGallery.HasFixedSize = true;
            colorGallery.SetAdapter(adapter);
            colorGallery.SetItemViewCacheSize(20);
            colorGallery.DrawingCacheEnabled = true;
            colorGallery.DrawingCacheQuality = DrawingCacheQuality.High;

            int index = ((List<string>)ColorsFactory.ColorList).FindIndex(c => (c.ToLower() == color.ToLower()));
            // FindIndex returns -1 when nothing matches, and the adapter then keeps its own
            // default selection.
            if (index != -1)
            {
                adapter.SetItemSelected(index);
            }           
        }

        /// <summary>
        /// Clears the check mark on each child currently attached to the RecyclerView, then checks
        /// the holder at position. Every attached child must hold a ColorSelectorViewHolder. The
        /// null-conditional covers a position that is not laid out, in which case no item is
        /// checked.
        /// </summary>
        public void UpdateColor(string color, int position)
        {
            for (int i = 0; i < colorGallery.ChildCount; i++)
            {
                ((ColorSelectorViewHolder)colorGallery.GetChildViewHolder(colorGallery.GetChildAt(i))).SetCheckIcon(false);
            }

            ((ColorSelectorViewHolder)colorGallery.FindViewHolderForLayoutPosition(position))?.SetCheckIcon(true);
        }

        /// <summary>
        /// The feeds argument must be an ICollection&lt;Feed&gt; such as a List; the as-cast yields
        /// null for other sequences. All rows are reset first, then each feed swaps its network's
        /// add row for the connected row. With FACEBOOK and YOUTUBE feeds, both sections show, the
        /// Facebook and YouTube connected rows show their user names, and the Twitter and Instagram
        /// add rows stay visible.
        /// </summary>
        public void ShowConnectedFeeds(IEnumerable<Feed> feeds)
        {
            var numberFeeds = (feeds as ICollection<Feed>).Count;

            this.connectedFeedsLayout.Visibility = numberFeeds > 0 ? ViewStates.Visible : ViewStates.Gone;
            // The add section is hidden only when exactly three feeds are passed; any other count
            // keeps it visible.
            this.addFeedsLayout.Visibility = (numberFeeds == 3)
                ? ViewStates.Gone : ViewStates.Visible;
            this.facebookFeed.Visibility = ViewStates.Gone;
            this.twitterFeed.Visibility = ViewStates.Gone;
            this.instagramFeed.Visibility = ViewStates.Gone;
            this.youtubeFeed.Visibility = ViewStates.Gone;
            this.addFacebookFeed.Visibility = ViewStates.Visible;
            this.addTwitterFeed.Visibility = ViewStates.Visible;
            this.addInstagramFeed.Visibility = ViewStates.Visible;
            this.addYoutubeFeed.Visibility = ViewStates.Visible;
            // A second feed of the same network overwrites the user name of the first, and network
            // types without a case are skipped.
            foreach (var feed in feeds)
            {
                switch (feed.SocialNetwork)
                {
                    case SocialNetworkType.FACEBOOK:
                        this.addFacebookFeed.Visibility = ViewStates.Gone;
                        this.facebookFeed.Visibility = ViewStates.Visible;
                        this.facebookFeed.SetEditText(feed.UserName);
                        break;
                    case SocialNetworkType.TWITTER:
                        this.addTwitterFeed.Visibility = ViewStates.Gone;
                        this.twitterFeed.Visibility = ViewStates.Visible;
                        this.twitterFeed.SetEditText(feed.UserName);
                        break;
                    case SocialNetworkType.INSTAGRAM:
                        this.addInstagramFeed.Visibility = ViewStates.Gone;
                        this.instagramFeed.Visibility = ViewStates.Visible;
                        this.instagramFeed.SetEditText(feed.UserName);
                        break;
                    case SocialNetworkType.YOUTUBE:
                        this.addYoutubeFeed.Visibility = ViewStates.Gone;
                        this.youtubeFeed.Visibility = ViewStates.Visible;
                        this.youtubeFeed.SetEditText(feed.UserName);
                        break;
                }
            }
        }

        /// <summary>
        /// Hides all six slots and detaches their delete handlers. Call it before AddFeeds runs
        /// again, or each slot gains one more subscription and OnDeleteSocial fires once per
        /// subscription for a single tap. Removing a handler that is not attached is a no-op in C#.
        /// </summary>
        public void HideFeeds()
        {
            this.firstFeed.Visibility = ViewStates.Gone;
            this.secondFeed.Visibility = ViewStates.Gone;
            this.thirdFeed.Visibility = ViewStates.Gone;
            this.fourFeed.Visibility = ViewStates.Gone;
            this.fiveFeed.Visibility = ViewStates.Gone;
            this.sixFeed.Visibility = ViewStates.Gone;

            this.firstFeed.OnButtonPressed -= TapFirstDeleteButton;
            this.secondFeed.OnButtonPressed -= TapSecondDeleteButton;
            this.thirdFeed.OnButtonPressed -= TapThirdDeleteButton;
            this.fourFeed.OnButtonPressed -= TapFourDeleteButton;
            this.fiveFeed.OnButtonPressed -= TapFiveDeleteButton;
            this.sixFeed.OnButtonPressed -= TapSixDeleteButton;
        }

        /// <summary>
        /// Posts the change to the UI thread, so it can be called from background work.
        /// </summary>
        public void SetProgressBarVisibility(ViewStates viewState)
        {
            DroidApplication.currentActivity.RunOnUiThread(() =>
            {
                spinner.Visibility = viewState;
            });
        }

        public void EditPageTitle(string title)
        {
            this.titleLabel.Text = title;
        }

        public void EditButtonText(string text)
        {
            this.okButtonLabel.Text = text;
        }

        /// <summary>
        /// Changes only the text; unlike SetChannelNameModify, it leaves the Enabled state as it
        /// was.
        /// </summary>
        public void SetChannelName(string channelName)
        {
            editName.Text = channelName;
        }

        /// <summary>
        /// Reveals the delete button and gives its label the Futura font and the localized "Delete"
        /// text.
        /// </summary>
        public void SetDeleteButton()
        {
            deleteButtonRelativeLayout.Visibility = ViewStates.Visible;
            deleteButtonLabel.Visibility = ViewStates.Visible;
            TypefaceStyle typefaceStyle = TypefaceStyle.Normal;
            deleteButtonLabel.SetTypeface(Fonts.Get(FontType.Futura), typefaceStyle);
            var localize = XLabs.Ioc.Resolver.Resolve<ILocalize>();
            deleteButtonLabel.Text = localize.GetString("Delete");
        }

        /// <summary>
        /// Sets the name and makes the field editable again.
        /// </summary>
        public void SetChannelNameModify(string channelName)
        {
            editName.Text = channelName;
            editName.Enabled = true;
        }

        /// <summary>
        /// Fills slots by index: the first entry goes to firstFeed, and so on, up to six, with any
        /// further entries ignored. An empty list changes nothing, because the visibility of the
        /// section and its label is set only inside the loop. For example, [Instagram, Twitter]
        /// fills firstFeed and secondFeed, and tapping the second slot raises OnDeleteSocial with
        /// 1.
        /// </summary>
        public void AddFeeds(List<SocialNetwork> socialNetworkFeeds)
        {
            this.socialNetworkFeeds = socialNetworkFeeds;

            for (int i = 0; i < socialNetworkFeeds.Count; i++)
            {
                connectedFeedsLayout.Visibility = ViewStates.Visible;
                feedLabel.Visibility = ViewStates.Visible;

                // Converts the model's network enum to the type the feed row view expects.
                SocialNetworkType type = GetTypeSocialNetwork(socialNetworkFeeds[i].Type);
                if (i == 0)
                {
                    firstFeed.Visibility = ViewStates.Visible;
                    firstFeed.SetView(
                        socialNetworkType: type,
                        feedIconType: FeedIconType.Close,
                        resourceStringName: socialNetworkFeeds[i].Name);
                    firstFeed.OnButtonPressed += TapFirstDeleteButton;
                }
                else if (i == 1)
                {
                    secondFeed.Visibility = ViewStates.Visible;
                    secondFeed.SetView(
                        socialNetworkType: type,
                        feedIconType: FeedIconType.Close,
                        resourceStringName: socialNetworkFeeds[i].Name);
                    secondFeed.OnButtonPressed += TapSecondDeleteButton;
                }
                else if (i == 2)
                {
                    thirdFeed.Visibility = ViewStates.Visible;
                    thirdFeed.SetView(
                        socialNetworkType: type,
                        feedIconType: FeedIconType.Close,
                        resourceStringName: socialNetworkFeeds[i].Name);
                    thirdFeed.OnButtonPressed += TapThirdDeleteButton;
                }
                else if (i == 3)
                {
                    fourFeed.Visibility = ViewStates.Visible;
                    fourFeed.SetView(
                        socialNetworkType: type,
                        feedIconType: FeedIconType.Close,
                        resourceStringName: socialNetworkFeeds[i].Name);
                    fourFeed.OnButtonPressed += TapFourDeleteButton;
                }
                else if (i == 4)
                {
                    fiveFeed.Visibility = ViewStates.Visible;
                    fiveFeed.SetView(
                        socialNetworkType: type,
                        feedIconType: FeedIconType.Close,
                        resourceStringName: socialNetworkFeeds[i].Name);
                    fiveFeed.OnButtonPressed += TapFiveDeleteButton;
                }
                else if (i == 5)
                {
                    sixFeed.Visibility = ViewStates.Visible;
                    sixFeed.SetView(
                        socialNetworkType: type,
                        feedIconType: FeedIconType.Close,
                        resourceStringName: socialNetworkFeeds[i].Name);
                    sixFeed.OnButtonPressed += TapSixDeleteButton;
                }
            }
        }

        /// <summary>
        /// Reads the app-wide DroidApplication.CurrentChannel rather than the channel field, so
        /// that value must be non-null. Local bytes take precedence over the URL. A URL that is
        /// non-null but blank shows the placeholder instead.
        /// </summary>
        public void LoadChannelImage()
        {
            Channel currentChannel = DroidApplication.CurrentChannel;
            if (currentChannel.ImageLocal != null)
            {
                DroidApplication.currentActivity.RunOnUiThread(() =>
                {
                    try
                    {
                        var image = BitmapFactory.DecodeByteArray(currentChannel.ImageLocal, 0, currentChannel.ImageLocal.Length);
                        DisplayMetrics displayMetrics = new DisplayMetrics();
                        channelImage.SetMinimumHeight(displayMetrics.HeightPixels);
                        channelImage.SetMinimumWidth(displayMetrics.WidthPixels);
                        channelImage.SetImageBitmap(image);

                    }
                    catch (System.Exception ex)
                    {
                        string exceptionMessage = ex.Message;
                    }

                });
            }
            else if (currentChannel.ImageUrl != null)
            {             
                // Here the off-screen target has a fixed size of 300 by 300 pixels, unlike the
                // width-based size used by Load.
                ImageView imageViewImage = new ImageView(DroidApplication.currentActivity);
                imageViewImage.LayoutParameters = new ViewGroup.LayoutParams(300, 300);
                ImageLoadFinishedCallBack imageLoadFinishedCallBackImage = new ImageLoadFinishedCallBack(imageViewImage, currentChannel.ImageUrl);
                imageLoadFinishedCallBackImage.SetImage(channelImage);
               
                // An empty or whitespace URL skips Glide and shows the placeholder directly.
                if (!string.IsNullOrWhiteSpace(currentChannel.ImageUrl))
                {
                    Glide.With(DroidApplication.currentActivity).Load(ImageFormatService.ToSpecificFormat(currentChannel.ImageUrl, ResolutionType.High1024x1024)).Placeholder(Resource.Drawable.placeholder_320_x_320).Listener(imageLoadFinishedCallBackImage).Error(Resource.Drawable.placeholder_320_x_320).DontAnimate().Into(imageViewImage);
                }
                else
                {
                    channelImage.SetImageResource(Resource.Drawable.placeholder_320_x_320);
                }
            }
        }

        /// <summary>
        /// The slot handlers below each forward their fixed slot index, and each sends
        /// EventArgs.Empty as the sender.
        /// </summary>
        private void TapFirstDeleteButton(object sender, EventArgs e)
        {
            OnDeleteSocial?.Invoke(EventArgs.Empty, 0);
        }

        private void TapSecondDeleteButton(object sender, EventArgs e)
        {
            OnDeleteSocial?.Invoke(EventArgs.Empty, 1);
        }

        private void TapThirdDeleteButton(object sender, EventArgs e)
        {
            OnDeleteSocial?.Invoke(EventArgs.Empty, 2);
        }

        private void TapFourDeleteButton(object sender, EventArgs e)
        {
            OnDeleteSocial?.Invoke(EventArgs.Empty, 3);
        }

        private void TapFiveDeleteButton(object sender, EventArgs e)
        {
            OnDeleteSocial?.Invoke(EventArgs.Empty, 4);
        }

        private void TapSixDeleteButton(object sender, EventArgs e)
        {
            OnDeleteSocial?.Invoke(EventArgs.Empty, 5);
        }

        /// <summary>
        /// Facebook, Instagram and Youtube map to the matching row type; Twitter and any other
        /// value fall through to TWITTER.
        /// </summary>
        private SocialNetworkType GetTypeSocialNetwork(SocialNetworkTypes socialNetworkType)
        {
            switch (socialNetworkType)
            {
                case SocialNetworkTypes.Facebook:
                    return SocialNetworkType.FACEBOOK;
                case SocialNetworkTypes.Instagram:
                    return SocialNetworkType.INSTAGRAM;
                case SocialNetworkTypes.Youtube:
                    return SocialNetworkType.YOUTUBE;
                default:
                    return SocialNetworkType.TWITTER;
            }
        }

        /// <summary>
        /// Fills a row's title and icon from a SocialNetwork. With no image URL, a gray per-network
        /// icon is sized 25dp square with a 10dp top margin; at density 2.0 that gives 50 pixels
        /// and a 20 pixel margin. LinearLayout.LayoutParams assumes that the image's parent is a
        /// LinearLayout.
        /// </summary>
        private void CustomFeedView(RelativeLayout feedView, SocialNetwork socialNetwork)
        {
            var txtTitle = (TextView)feedView.FindViewById(Resource.Id.title);
            var imgView = (ImageView)feedView.FindViewById(Resource.Id.list_image);

            txtTitle.Text = socialNetwork.Name;

            if (string.IsNullOrEmpty(socialNetwork.Image))
            {
                var scale = DroidApplication.currentActivity.Resources.DisplayMetrics.Density;
                var layoutParams = new LinearLayout.LayoutParams((int)(25 * scale), (int)(25 * scale));
                layoutParams.SetMargins(0, (int)(10 * scale), 0, 0);
                imgView.LayoutParameters = layoutParams;
                // A network type outside these four keeps the new size but gets no new icon.
                if (socialNetwork.Type == SocialNetworkTypes.Facebook)
                    imgView.SetImageResource((Resource.Drawable.ic_facebook_gray));
                else if (socialNetwork.Type == SocialNetworkTypes.Twitter)
                    imgView.SetImageResource((Resource.Drawable.ic_twitter_gray));
                else if (socialNetwork.Type == SocialNetworkTypes.Instagram)
                    imgView.SetImageResource((Resource.Drawable.ic_instagram_gray));
                else if (socialNetwork.Type == SocialNetworkTypes.Youtube)
                    imgView.SetImageResource((Resource.Drawable.ic_youtube_grey));
            }
            else
            {
                // A non-empty image URL is loaded as given, with the shared placeholder used while
                // loading and on error.
                Glide.With(DroidApplication.currentActivity).Load(socialNetwork.Image).Placeholder(Resource.Drawable.placeholder_320_x_320).Error(Resource.Drawable.placeholder_320_x_320).DontAnimate().Into(imgView);
            }
        }

        /// <summary>
        /// Applies the Futura font and localized text to each label, upper-casing the section
        /// headings. Connected rows start with an empty title, and add rows get localized prompts.
        /// The terms checkbox and the delete button end up hidden.
        /// </summary>
        void InitializeViews()
        {
            SetTextView(this.addImageLabel,"AddImageText");
            SetTextView(this.nameLabel, "NameText", true);
            SetTextView(this.descriptionTextView, "CreateEditChannelDescription");
            SetEditText(this.editName, "EnterChannelNameText");
            SetTextView(this.colorLabel, "BackgroundText", true);
            SetTextView(this.feedLabel, "ConnectedFeedsLabel", true);
            SetTextView(this.addFeedLabel, "AddFeed", true);
            SetTextView(this.agreeCheck, "GetStartChannelAgreeTermnsAndConditions");

            this.facebookFeed.SetView(SocialNetworkType.FACEBOOK, FeedIconType.Close, "");
            this.twitterFeed.SetView(SocialNetworkType.TWITTER, FeedIconType.Close, "");
            this.instagramFeed.SetView(SocialNetworkType.INSTAGRAM, FeedIconType.Close, "");
            this.youtubeFeed.SetView(SocialNetworkType.YOUTUBE, FeedIconType.Close, "");

            var localize = XLabs.Ioc.Resolver.Resolve<ILocalize>();

            this.addFacebookFeed.SetView(SocialNetworkType.FACEBOOK, FeedIconType.Add, localize.GetString("AddFeedFacebookAccount"));
            this.addTwitterFeed.SetView(SocialNetworkType.TWITTER, FeedIconType.Add, localize.GetString("AddFeedTwitterAccount"));
            this.addInstagramFeed.SetView(SocialNetworkType.INSTAGRAM, FeedIconType.Add, localize.GetString("AddInstagramAccount"));
            this.addYoutubeFeed.SetView(SocialNetworkType.YOUTUBE, FeedIconType.Add, localize.GetString("AddYoutubeAccount"));

            this.descriptionEditText.Hint = localize.GetString("EnterChannelNameText");

            this.agreeCheck.Visibility = ViewStates.Gone;

            deleteButtonRelativeLayout.Visibility = ViewStates.Gone;
            deleteButtonLabel.Visibility = ViewStates.Gone;
        }

        /// <summary>
        /// Sets the Futura font in normal style, then the localized text for the key. When asked,
        /// it upper-cases that text with the current culture's rules.
        /// </summary>
        private void SetTextView(TextView textView, string resourceStringName, bool upperCase = false)
        {
            TypefaceStyle typefaceStyle = TypefaceStyle.Normal;
            textView.SetTypeface(Fonts.Get(FontType.Futura), typefaceStyle);
            var localize = XLabs.Ioc.Resolver.Resolve<ILocalize>();
            textView.Text = localize.GetString(resourceStringName);
            if (upperCase)
            {
                textView.Text = textView.Text.ToUpper();
            }
        }

        /// <summary>
        /// Sets the localized hint rather than the text, so anything already typed in the field
        /// stays unchanged.
        /// </summary>
        private void SetEditText(EditText editText, string resourceStringName, bool upperCase = false)
        {
            TypefaceStyle typefaceStyle = TypefaceStyle.Normal;
            editText.SetTypeface(Fonts.Get(FontType.Futura), typefaceStyle);
            var localize = XLabs.Ioc.Resolver.Resolve<ILocalize>();
            editText.Hint = localize.GetString(resourceStringName);
            if (upperCase)
            {
                editText.Hint.ToUpper();
            }
        }
    }
}
