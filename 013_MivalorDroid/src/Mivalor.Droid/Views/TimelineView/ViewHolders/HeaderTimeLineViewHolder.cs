/*
 * Builds the header row of a channel timeline: image, description, social network badges and the
 * follow and play buttons, all read from DroidApplication.CurrentChannel rather than from a bound
 * item. The constructor caches every child view, resolves the color service, computes the channel
 * colors, then styles the components and wires touch handlers; that order matters because styling
 * and handlers use channelColor and the cached views. Touch handlers darken a button on Down,
 * restore it on Up or Cancel, and report Up through the two caller-supplied callbacks.
 * SetFollowPremiumSubscribeButtons, SetSocialNetworksIcons, SetFollowButtons and
 * EnableFollowButtons are left for the owner to call.
 */
using System;
using Android.Content;
using Refractored.Controls;
using Android.App;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Support.V7.Widget;
using Android.Text.Method;
using Android.Util;
using Android.Views;
using Android.Widget;
using Bellalix.Utils.Tools;
using Mivalor.Droid.CustomControls.GlideListeners;
using Mivalor.Droid.Factory;
using Mivalor.Factory;
using Mivalor.Logic.DataLogic;
using Mivalor.Logic.Factories;
using Mivalor.Logic.SessionLogic;
using Bellalix.Models.Channels;
using Mivalor.Utils;

namespace Mivalor.Droid.Views.TimelineView.ViewHolders
{
    public class HeaderTimeLineViewHolder : RecyclerView.ViewHolder
    {
        View view;
        Context context;
        IColorsServices<Color> colorServices;
        /// <summary>
        /// Play state shared by both play handlers and flipped on every Up; it starts false, so the
        /// first tap on any play or shuffle button reports true.
        /// </summary>
        bool isPlay;
        ILocalize localizeServices;
        readonly IDataManager dataManager;
        /// <summary>
        /// Normal color of the channel; channelDarkColor below is its pressed variant, and every
        /// button fill, tint and stroke switches between these two.
        /// </summary>
        Color channelColor;
        Color channelDarkColor;
        CircleImageView imageView;
        TextView descriptionTextView;
        RelativeLayout buttonsRelativeLayout;
        RelativeLayout onlyFolloyRelativeLayout;
        Button followButton;
        Button followButton2;
        ProgressBar progressBar;
        RelativeLayout twoButtonsRelativeLayout;
        RelativeLayout onlyPlayButtonRelativeLayout;
        ImageView facebookIcon;
        ImageView instagramIcon;
        ImageView twitterIcon;
        ImageView youtubeIcon;
        ImageView googleIcon;
        /// <summary>
        /// Both follow buttons invoke this with true on Up; the argument never carries follow
        /// versus unfollow.
        /// </summary>
        Action<bool> OnFollowButtonPressed;
        Action<bool> OnPlayButtonPressed;
        ImageButton buttonPlay;
        ImageButton button2Play;
        ImageButton playShuffleButton;
        ImageButton playShuffleButton2;
        TextView facebookNumberLikes;
        TextView instagramNumberLikes;
        TextView twitterNumberLikes;
        TextView youtubeNumberLikes;
        ISessionManager sessionManager;
        /// <summary>
        /// When true and the channel is an AutomaticPlaylist, the shuffle button replaces the plain
        /// play button in whichever layout is shown.
        /// </summary>
        bool showShuffle = false;

        #region Constructors
        /// <summary>
        /// Takes the inflated header view, the two press callbacks and the services; the channel
        /// itself is not passed in but read from DroidApplication.CurrentChannel throughout.
        /// </summary>
        public HeaderTimeLineViewHolder(View view, Context context, Action<bool> OnFollowButtonPressed, Action<bool> OnPlayButtonPressed, ILocalize localizeServices, IDataManager dataManager, ISessionManager sessionManager, bool showShuffle) : base(view)
        {
            this.view = view;
            this.context = context;
            this.showShuffle = showShuffle;

            // Child views are looked up once here and cached in fields, so the methods below never
            // search the view tree again.
            imageView = view.FindViewById<CircleImageView>(Resource.Id.headerImage);
            descriptionTextView = view.FindViewById<TextView>(Resource.Id.headerDescription);
            facebookIcon = view.FindViewById<ImageView>(Resource.Id.facebookIcon);
            instagramIcon = view.FindViewById<ImageView>(Resource.Id.instagramIcon);
            twitterIcon = view.FindViewById<ImageView>(Resource.Id.twitterIcon);
            youtubeIcon = view.FindViewById<ImageView>(Resource.Id.youtubeIcon);
            googleIcon = view.FindViewById<ImageView>(Resource.Id.googleIcon);
            facebookNumberLikes = view.FindViewById<TextView>(Resource.Id.facebookNumberLikes);
            instagramNumberLikes = view.FindViewById<TextView>(Resource.Id.instagramNumberLikes);
            twitterNumberLikes = view.FindViewById<TextView>(Resource.Id.twitterNumberLikes);
            youtubeNumberLikes = view.FindViewById<TextView>(Resource.Id.youtubeNumberLikes);
            buttonsRelativeLayout = view.FindViewById<RelativeLayout>(Resource.Id.buttonsRelativeLayout);
            twoButtonsRelativeLayout = view.FindViewById<RelativeLayout>(Resource.Id.twoButtonsRelativeLayout);
            followButton = view.FindViewById<Button>(Resource.Id.followButton);
            buttonPlay = view.FindViewById<ImageButton>(Resource.Id.playButton);
            playShuffleButton = view.FindViewById<ImageButton>(Resource.Id.playShuffleButton);
            onlyPlayButtonRelativeLayout = view.FindViewById<RelativeLayout>(Resource.Id.onlyPlayButtonRelativeLayout);
            button2Play = view.FindViewById<ImageButton>(Resource.Id.playButton2);
            playShuffleButton2 = view.FindViewById<ImageButton>(Resource.Id.playShuffleButton2);
            onlyFolloyRelativeLayout = view.FindViewById<RelativeLayout>(Resource.Id.onlyFollowButtonRelativeLayout);
            followButton2 = view.FindViewById<Button>(Resource.Id.onlyFollowButton);
            progressBar = view.FindViewById<ProgressBar>(Resource.Id.progressBar);

            this.localizeServices = localizeServices;
            this.dataManager = dataManager;
            this.sessionManager = sessionManager;

            // The color service comes from the XLabs IoC resolver, not from the constructor, and
            // must be in place before GetChannelColors converts the channel color string.
            this.colorServices = XLabs.Ioc.Resolver.Resolve<IColorsServices<Color>>();
            this.OnFollowButtonPressed = OnFollowButtonPressed;
            this.OnPlayButtonPressed = OnPlayButtonPressed;


            // GetChannelColors fills channelColor and channelDarkColor, which InitComponents
            // paints onto the buttons; SetEvents then attaches the handlers that swap between
            // those two colors.
            GetChannelColors();
            InitComponents();
            SetEvents();

            if (followButton != null)
            {
                // A null TransformationMethod shows the follow label exactly as given, without the
                // upper-case transformation a button may apply to its text.
                followButton.TransformationMethod = null;
            }
            if (followButton2 != null)
            {
                followButton2.TransformationMethod = null;

            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Selects the icon of each network listed on the current channel. Profile channels get
        /// icons only; other channels also get follower counts, which are blanked for
        /// AutomaticPlaylist channels.
        /// </summary>
        public void SetSocialNetworksIcons()
        {
            if (DroidApplication.CurrentChannel.IsProfileChannel)
            {
                foreach (var network in DroidApplication.CurrentChannel.SocialNetworks)
                {
                    // Network types without a case are skipped, and nothing here clears an earlier
                    // selection, so icons only move from unselected to selected.
                    switch (network.Type)
                    {
                        case Bellalix.Models.Server.Channels.SocialNetworkTypes.Facebook:
                            facebookIcon.Selected = true;
                            break;
                        case Bellalix.Models.Server.Channels.SocialNetworkTypes.Instagram:
                            instagramIcon.Selected = true;
                            break;
                        case Bellalix.Models.Server.Channels.SocialNetworkTypes.Twitter:
                            twitterIcon.Selected = true;
                            break;
                        case Bellalix.Models.Server.Channels.SocialNetworkTypes.GooglePlus:
                            googleIcon.Selected = true;
                            break;
                    }
                }
            }
            else
            {
                foreach (var network in DroidApplication.CurrentChannel.SocialNetworks)
                {
                    switch (network.Type)
                    {
                        case Bellalix.Models.Server.Channels.SocialNetworkTypes.Facebook:
                            facebookIcon.Selected = true;
                            if (DroidApplication.CurrentChannel.Type != Bellalix.Models.Channels.ChannelType.AutomaticPlaylist)
                            {
                                // Followers goes through Convert.ToInt32 and
                                // Utilities.FormatNumber; a null value leaves the label's current
                                // text, and Convert.ToInt32 throws if the value cannot be
                                // converted to an int.
                                facebookNumberLikes.Text = network.Followers != null ? Utilities.FormatNumber(Convert.ToInt32(network.Followers)) : facebookNumberLikes.Text;
                            }
                            else
                            {
                                facebookNumberLikes.Text = string.Empty;
                            }
                            break;
                        case Bellalix.Models.Server.Channels.SocialNetworkTypes.Instagram:
                            instagramIcon.Selected = true;
                            if (DroidApplication.CurrentChannel.Type != Bellalix.Models.Channels.ChannelType.AutomaticPlaylist)
                            {
                                instagramNumberLikes.Text = network.Followers != null ? Utilities.FormatNumber(Convert.ToInt32(network.Followers)) : instagramNumberLikes.Text;
                            }
                            else
                            {
                                instagramNumberLikes.Text = string.Empty;
                            }
                            break;
                        case Bellalix.Models.Server.Channels.SocialNetworkTypes.Twitter:
                            twitterIcon.Selected = true;
                            if (DroidApplication.CurrentChannel.Type != Bellalix.Models.Channels.ChannelType.AutomaticPlaylist)
                            {
                                twitterNumberLikes.Text = network.Followers != null ? Utilities.FormatNumber(Convert.ToInt32(network.Followers)) : twitterNumberLikes.Text;
                            }
                            else
                            {
                                twitterNumberLikes.Text = string.Empty;
                            }
                            break;
                        // In this branch the GooglePlus type drives the youtube icon and count,
                        // whereas the profile branch above selects googleIcon for it.
                        case Bellalix.Models.Server.Channels.SocialNetworkTypes.GooglePlus:
                            youtubeIcon.Selected = true;
                            if (DroidApplication.CurrentChannel.Type != Bellalix.Models.Channels.ChannelType.AutomaticPlaylist)
                            {
                                youtubeNumberLikes.Text = network.Followers != null ? Utilities.FormatNumber(Convert.ToInt32(network.Followers)) : youtubeNumberLikes.Text;
                            }
                            else
                            {
                                youtubeNumberLikes.Text = string.Empty;
                            }
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Applies fonts and colors, then the description, then the image. Only non-profile
        /// channels get their buttons styled, matching SetEvents, which wires no handlers for
        /// profile channels.
        /// </summary>
        public void InitComponents()
        {
            // The description uses the primary regular font and the Grey5 text color resolved
            // through ColorsFactory and the color service.
            TypefaceStyle style = TypefaceStyle.Normal;
            Typeface typeface = Fonts.Get(FontType.PrimaryRegular);
            descriptionTextView.SetTypeface(typeface, style);
            descriptionTextView.SetTextColor(colorServices.GetColor(ColorsFactory.GetTextColor("Grey5")));


            if (!DroidApplication.CurrentChannel.IsProfileChannel)
            {
                // Both follow buttons share the description font and are filled with channelColor,
                // the same fill their touch handlers restore on Up.
                followButton.SetTypeface(typeface, style);
                followButton2.SetTypeface(typeface, style);
                (followButton.Background as GradientDrawable).SetColor((int)channelColor);
                (followButton2.Background as GradientDrawable).SetColor((int)channelColor);

                // SrcIn recolors the icon's pixels with channelColor while keeping its shape; the
                // background drawable gets a 4-pixel outline in the same color.
                buttonPlay.SetColorFilter(channelColor, PorterDuff.Mode.SrcIn);
                (buttonPlay.Background as GradientDrawable).SetStroke(4, channelColor);

                playShuffleButton.SetColorFilter(channelColor, PorterDuff.Mode.SrcIn);
                (playShuffleButton.Background as GradientDrawable).SetStroke(4, channelColor);

                button2Play.SetColorFilter(channelColor, PorterDuff.Mode.SrcIn);
                (button2Play.Background as GradientDrawable).SetStroke(4, channelColor);

                playShuffleButton2.SetColorFilter(channelColor, PorterDuff.Mode.SrcIn);
                (playShuffleButton2.Background as GradientDrawable).SetStroke(4, channelColor);
            }

            // A null or empty description leaves whatever text the layout already holds.
            if (DroidApplication.CurrentChannel.Description != null &&
                    DroidApplication.CurrentChannel.Description.Length > 0)
            {

                descriptionTextView.Text = DroidApplication.CurrentChannel.Description;
            }

            // Runs on every construction, so the header image is requested each time a holder is
            // created.
            LoadChannelImage();
        }

        /// <summary>
        /// Chooses the button layout for non-profile channels: editable AutomaticPlaylist, Radio or
        /// Persona channels show only play; other editable channels hide the whole button area;
        /// non-editable channels of those three types show follow plus play; remaining non-editable
        /// channels show only follow. Profile channels and a null channel leave visibility
        /// untouched.
        /// </summary>
        public void SetFollowPremiumSubscribeButtons()
        {
            if (DroidApplication.CurrentChannel != null && !DroidApplication.CurrentChannel.IsProfileChannel)
            {
                // Hiding all three layouts first means a repeat call after the channel changes
                // type or editability never leaves two layouts visible.
                twoButtonsRelativeLayout.Visibility = ViewStates.Gone;
                onlyFolloyRelativeLayout.Visibility = ViewStates.Gone;
                onlyPlayButtonRelativeLayout.Visibility = ViewStates.Gone;

                if (DroidApplication.CurrentChannel.IsEditable)
                {
                    if (DroidApplication.CurrentChannel.Type == ChannelType.AutomaticPlaylist ||
                        DroidApplication.CurrentChannel.Type == ChannelType.Radio ||
                        DroidApplication.CurrentChannel.Type == ChannelType.Persona)
                    {
                        onlyPlayButtonRelativeLayout.Visibility = ViewStates.Visible;
                        // Example: an editable AutomaticPlaylist with showShuffle true shows
                        // playShuffleButton2 and hides button2Play; an editable Radio channel
                        // shows button2Play whatever showShuffle is.
                        if (DroidApplication.CurrentChannel.Type == ChannelType.AutomaticPlaylist && this.showShuffle)
                        {
                            playShuffleButton2.Visibility = ViewStates.Visible;
                            button2Play.Visibility = ViewStates.Gone;
                        }
                        else
                        {
                            playShuffleButton2.Visibility = ViewStates.Gone;
                            button2Play.Visibility = ViewStates.Visible;
                        }
                    }
                    else
                    {
                        buttonsRelativeLayout.Visibility = ViewStates.Gone;
                    }
                }
                else
                {
                    if (DroidApplication.CurrentChannel.Type == ChannelType.AutomaticPlaylist ||
                        DroidApplication.CurrentChannel.Type == ChannelType.Radio ||
                        DroidApplication.CurrentChannel.Type == ChannelType.Persona)
                    {
                        twoButtonsRelativeLayout.Visibility = ViewStates.Visible;
                        // Following gets the outlined look (transparent fill, channel-colored text
                        // and 4-pixel stroke) and not following gets the filled look with white
                        // text. The touch handler refills the button with channelColor on Up, so
                        // after a tap the outlined look returns only when this method runs again.
                        if (DroidApplication.CurrentChannel.IsFollowing)
                        {
                            followButton.Text = localizeServices.GetString("UnfollowMessage");
                            followButton.SetTextColor(channelColor);
                            var gd = (GradientDrawable)followButton.Background;
                            gd.SetColor((int)Color.Transparent);
                            gd.SetStroke(4, channelColor);
                        }
                        else
                        {
                            followButton.Text = localizeServices.GetString("FollowMessage");
                            var gd = (GradientDrawable)followButton.Background;
                            followButton.SetTextColor(Color.White);
                            gd.SetColor((int)channelColor);
                            gd.SetStroke(4, channelColor);
                        }
                        // Same shuffle choice as in the editable branch, here for the play and
                        // shuffle pair of the two-button layout.
                        if (DroidApplication.CurrentChannel.Type == ChannelType.AutomaticPlaylist && this.showShuffle)
                        {
                            playShuffleButton.Visibility = ViewStates.Visible;
                            buttonPlay.Visibility = ViewStates.Gone;
                        }
                        else
                        {
                            playShuffleButton.Visibility = ViewStates.Gone;
                            buttonPlay.Visibility = ViewStates.Visible;
                        }
                    }
                    else
                    {
                        onlyFolloyRelativeLayout.Visibility = ViewStates.Visible;
                        if (DroidApplication.CurrentChannel.IsFollowing)
                        {
                            followButton2.Text = localizeServices.GetString("UnfollowMessage");
                            var gd = (GradientDrawable)followButton2.Background;
                            followButton2.SetTextColor(channelColor);
                            gd.SetColor((int)Color.Transparent);
                            gd.SetStroke(4, channelColor);
                        }
                        else
                        {
                            followButton2.Text = localizeServices.GetString("FollowMessage");
                            var gd = (GradientDrawable)followButton2.Background;

                            gd.SetColor((int)channelColor);
                            gd.SetStroke(4, channelColor);
                            followButton2.SetTextColor(Color.White);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Sets the label on both follow buttons, since either layout may be the visible one; fill
        /// and text colors are left as they are.
        /// </summary>
        public void SetFollowButtons(string followMessage)
        {
            followButton.Text = followMessage;
            followButton2.Text = followMessage;
        }

        /// <summary>
        /// Keeps the progress bar in step with the buttons: EnableFollowButtons(false) leaves both
        /// follow buttons inert with the spinner visible, and true hides it again.
        /// </summary>
        public void EnableFollowButtons(bool enable)
        {
            followButton.Enabled = enable;
            followButton2.Enabled = enable;
            progressBar.Visibility = enable ? ViewStates.Gone : ViewStates.Visible;
        }

        /// <summary>
        /// Prefers the remote URL and falls back to the local bytes; when both are null the header
        /// image is left unchanged.
        /// </summary>
        public void LoadChannelImage()
        {
            //Imagen en buena resolución
            var channel = DroidApplication.CurrentChannel;

            if (channel.ImageUrl != null)
            {

                // Glide loads into a detached 300x300 ImageView rather than the header view; the
                // listener built here receives that view, the URL and, through SetImage, the
                // header imageView.
                ImageView receiveImageView = new ImageView(DroidApplication.currentActivity);
                receiveImageView.LayoutParameters = new ViewGroup.LayoutParams(300, 300);

                var imageLoadListener = new ImageLoadFinishedCallBack(receiveImageView, channel.ImageUrl);
                imageLoadListener.SetImage(imageView);

                // A blank or whitespace URL shows the placeholder directly; otherwise the
                // high-resolution variant from ImageFormatService is requested, with the same
                // placeholder while loading and on error, and no animation.
                if (String.IsNullOrWhiteSpace(channel.ImageUrl))
                    this.imageView.SetImageResource(Resource.Drawable.placeholder_320_x_320);
                else
                    Com.Bumptech.Glide.Glide.With(DroidApplication.currentActivity)
                    .Load(Bellalix.Utils.Tools.ImageFormatService.ToSpecificFormat(channel.ImageUrl, Bellalix.Models.ResolutionType.HIGH))
                    .Placeholder(Resource.Drawable.placeholder_320_x_320)
                    .Listener(imageLoadListener)
                    .Error(Resource.Drawable.placeholder_320_x_320)
                    .DontAnimate()
                    .Into(receiveImageView);

            }
            else if (channel.ImageLocal != null)
            {
                // Local bytes are decoded and applied through currentActivity.RunOnUiThread; any
                // exception from decoding or the view updates is caught and discarded, leaving the
                // image as it was.
                DroidApplication.currentActivity.RunOnUiThread(() =>
                {
                    try
                    {
                        var bitmap = BitmapFactory.DecodeByteArray(channel.ImageLocal, 0, channel.ImageLocal.Length);
                        var displayMetrics = new DisplayMetrics();
                        this.imageView.SetMinimumHeight(displayMetrics.HeightPixels);
                        this.imageView.SetMinimumWidth(displayMetrics.WidthPixels);
                        this.imageView.SetImageBitmap(bitmap);
                    }
                    catch (Exception ex)
                    {
                        var message = ex.Message;
                    }
                });
            }

        }

        /// <summary>
        /// Converts the channel's color string into the normal color and, through
        /// ColorsFactory.GetDarkColor, the darker variant that every touch handler uses for the
        /// pressed state.
        /// </summary>
        void GetChannelColors()
        {
            channelColor = colorServices.GetColor(DroidApplication.CurrentChannel.Color);

            var channelDarkColorStr = ColorsFactory.GetDarkColor(DroidApplication.CurrentChannel.Color);
            channelDarkColor = colorServices.GetColor(channelDarkColorStr);
        }

        /// <summary>
        /// Profile channels get no handlers. The top play and shuffle buttons share
        /// OnPlayMusicTouch and the solo-layout pair share OnPlayMusicSoloTouch, so each handler
        /// recolors both buttons of its pair whichever one was touched.
        /// </summary>
        void SetEvents()
        {
            if (!DroidApplication.CurrentChannel.IsProfileChannel)
            {
                followButton.Touch += OnFollowButtonTouch;
                buttonPlay.Touch += OnPlayMusicTouch;
                playShuffleButton.Touch += OnPlayMusicTouch;

                button2Play.Touch += OnPlayMusicSoloTouch;
                playShuffleButton2.Touch += OnPlayMusicSoloTouch;

                followButton2.Touch += OnFollowButton2Touch;
            }
        }

        /// <summary>
        /// Gives press feedback by swapping the background fill: dark on Down, normal on Up and
        /// Cancel. Only Up reports a press, and only while a current channel exists; Move and other
        /// actions are ignored.
        /// </summary>
        void OnFollowButtonTouch(object sender, View.TouchEventArgs e)
        {
            switch (e.Event.Action)
            {
                case MotionEventActions.Down:
                    (followButton.Background as GradientDrawable).SetColor((int)channelDarkColor);
                    break;
                case MotionEventActions.Up:
                    (followButton.Background as GradientDrawable).SetColor((int)channelColor);
                    if (DroidApplication.CurrentChannel != null)
                    {
                        OnFollowButtonPressed.Invoke(true);
                    }
                    break;
                case MotionEventActions.Cancel:
                    (followButton.Background as GradientDrawable).SetColor((int)channelColor);
                    break;
            }
        }

        /// <summary>
        /// Handles the play-only layout, darkening icon tint and outline of both button2Play and
        /// playShuffleButton2 on Down and restoring them on Up or Cancel.
        /// </summary>
        void OnPlayMusicSoloTouch(object sender, View.TouchEventArgs e)
        {
            switch (e.Event.Action)
            {
                case MotionEventActions.Down:
                    button2Play.SetColorFilter(channelDarkColor, PorterDuff.Mode.SrcIn);
                    (button2Play.Background as GradientDrawable).SetStroke(4, channelDarkColor);

                    playShuffleButton2.SetColorFilter(channelDarkColor, PorterDuff.Mode.SrcIn);
                    (playShuffleButton2.Background as GradientDrawable).SetStroke(4, channelDarkColor);
                    break;
                case MotionEventActions.Up:

                    button2Play.SetColorFilter(channelColor, PorterDuff.Mode.SrcIn);
                    (button2Play.Background as GradientDrawable).SetStroke(4, channelColor);

                    playShuffleButton2.SetColorFilter(channelColor, PorterDuff.Mode.SrcIn);
                    (playShuffleButton2.Background as GradientDrawable).SetStroke(4, channelColor);

                    // isPlay is shared with OnPlayMusicTouch; for example, a tap here then a tap
                    // on the top play button reports true and then false.
                    isPlay = !isPlay;
                    OnPlayButtonPressed.Invoke(isPlay);
                    break;
                case MotionEventActions.Cancel:


                    button2Play.SetColorFilter(channelColor, PorterDuff.Mode.SrcIn);
                    (button2Play.Background as GradientDrawable).SetStroke(4, channelColor);

                    playShuffleButton2.SetColorFilter(channelColor, PorterDuff.Mode.SrcIn);
                    (playShuffleButton2.Background as GradientDrawable).SetStroke(4, channelColor);
                    break;
            }
        }

        /// <summary>
        /// Same pattern as OnPlayMusicSoloTouch for the play and shuffle pair of the two-button
        /// layout, flipping the same isPlay field.
        /// </summary>
        void OnPlayMusicTouch(object sender, View.TouchEventArgs e)
        {
            switch (e.Event.Action)
            {
                case MotionEventActions.Down:

                    buttonPlay.SetColorFilter(channelDarkColor, PorterDuff.Mode.SrcIn);
                    (buttonPlay.Background as GradientDrawable).SetStroke(4, channelDarkColor);

                    playShuffleButton.SetColorFilter(channelDarkColor, PorterDuff.Mode.SrcIn);
                    (playShuffleButton.Background as GradientDrawable).SetStroke(4, channelDarkColor);
                    break;
                case MotionEventActions.Up:

                    buttonPlay.SetColorFilter(channelColor, PorterDuff.Mode.SrcIn);
                    (buttonPlay.Background as GradientDrawable).SetStroke(4, channelColor);

                    playShuffleButton.SetColorFilter(channelColor, PorterDuff.Mode.SrcIn);
                    (playShuffleButton.Background as GradientDrawable).SetStroke(4, channelColor);

                    isPlay = !isPlay;
                    OnPlayButtonPressed.Invoke(isPlay);
                    break;
                case MotionEventActions.Cancel:

                    buttonPlay.SetColorFilter(channelColor, PorterDuff.Mode.SrcIn);
                    (buttonPlay.Background as GradientDrawable).SetStroke(4, channelColor);

                    playShuffleButton.SetColorFilter(channelColor, PorterDuff.Mode.SrcIn);
                    (playShuffleButton.Background as GradientDrawable).SetStroke(4, channelColor);
                    break;
            }
        }

        /// <summary>
        /// Mirror of OnFollowButtonTouch for the follow-only layout; both report through the same
        /// OnFollowButtonPressed callback with true.
        /// </summary>
        void OnFollowButton2Touch(object sender, View.TouchEventArgs e)
        {
            switch (e.Event.Action)
            {
                case MotionEventActions.Down:
                    (followButton2.Background as GradientDrawable).SetColor((int)channelDarkColor);
                    break;
                case MotionEventActions.Up:
                    (followButton2.Background as GradientDrawable).SetColor((int)channelColor);
                    if (DroidApplication.CurrentChannel != null)
                    {
                        OnFollowButtonPressed.Invoke(true);
                    }
                    break;
                case MotionEventActions.Cancel:
                    (followButton2.Background as GradientDrawable).SetColor((int)channelColor);
                    break;
            }
        }
        #endregion
    }
}
