/*
 * Binds the full-screen layout for a single post. The constructor looks up the header, text, media
 * and button views, sets fonts and sizes the root view to the screen. When type is 3, the image,
 * play, video, mask, delete, full-screen and spacer views are not looked up, so those fields stay
 * null; the methods here check type != 3 before touching them. SetInfo supplies the post and type.
 * SetCustomFullPostView then colors the header from the current channel and shows or hides the
 * header, back buttons and delete button. SetFullScreenLayout swaps screen width and height for
 * full screen and restores the saved video params on exit.
 */
using Android.Graphics;
using System;
using Android.App;
using Android.Views;
using Android.Widget;
using Refractored.Controls;
using Bellalix.Models.Views;
using Bellalix.Utils.Tools;
using Mivalor.Logic.DataLogic;
using Mivalor.Droid.CustomControls.Players;
using Mivalor.Droid.CustomControls.Helpers;
using Mivalor.Factory;
using Mivalor.Logic.Factories;
using Android.Support.V4.App;
using Android.Graphics.Drawables;
using Android.Util;
using Com.Bumptech.Glide;
using Bellalix.Models.Music;
using Bellalix.Utils.AppMessage;

namespace Mivalor.Droid.Views.FullPosts
{
    public partial class FullPostsView : Java.Lang.Object
    {
        PostBase postBase;
        /// <summary>
        /// SetInfo replaces the value given to the constructor, and the type checks in the other
        /// methods read the newer value.
        /// </summary>
        int type;

        TextView name;
        TextView date;
        TextView content;

        ImageView socialIcon;
        ImageView playButton;

        /// <summary>
        /// Raised with the post id once a delete is confirmed. It is invoked without a null check,
        /// so a handler must be attached before the delete dialog can be confirmed.
        /// </summary>
        public EventHandler<string> OnRecycle;
        public EventHandler OnBackButtonClick;

        ScaleImageView imageView;
        CircleImageView imageUser;
        RelativeLayout headerRelativeLayout;

        RelativeLayout relativeLayoutVideoContent;
        RelativeLayout relativeLayoutInfoContent;

        FrameLayout frameLayoutYoutube;
        TextureView videoView;
        LinearLayout linearOverWebView;

        ImageView fullScreenIcon;
        ImageView binButton;

        TextView title;

        /// <summary>
        /// Switched by xt and read by OnDestroyView. It starts false, so OnDestroyView stops
        /// nothing until playback has been switched on.
        /// </summary>
        bool isPlaying;
        TextView DataTitle;

        public View view { get; set; }

        public VideoPlayerController videoPlayerController { get; set; }
        private YoutubeListener listenerYoutube;
        /// <summary>
        /// Video params saved when entering full screen and restored on exit. Null until the first
        /// full-screen switch.
        /// </summary>
        private RelativeLayout.LayoutParams oldLayoutParams;
        private ImageView backButton;
        private ImageView backButtonHeader;
        private View textSpace;

        private IColorsServices<Android.Graphics.Color> colorServices;
        private readonly IUserDialogs userDialog;
        private readonly IDataManager dataManager;

        public FullPostsView(View view, IDataManager dataManager, int type)
        {
            this.view = view;
            this.dataManager = dataManager;
            this.type = type;
            colorServices = XLabs.Ioc.Resolver.Resolve<IColorsServices<Android.Graphics.Color>>();
            userDialog = XLabs.Ioc.Resolver.Resolve<IUserDialogs>();

            headerRelativeLayout = (RelativeLayout)view.FindViewById(Resource.Id.header_relative_layout_id);
            // Type 3 layouts skip this lookup, so imageView stays null for them.
            if (this.type != 3)
            {
                imageView = (ScaleImageView)view.FindViewById(Resource.Id.imageView);
            }

            imageUser = (CircleImageView)view.FindViewById(Resource.Id.headerImage);
            socialIcon = (ImageView)view.FindViewById(Resource.Id.imageViewFacebookIcon);
            name = (TextView)view.FindViewById(Resource.Id.textViewName);
            date = (TextView)view.FindViewById(Resource.Id.textViewTimeAgo);
            content = (TextView)view.FindViewById(Resource.Id.textViewContent);
            DataTitle = (TextView)view.FindViewById(Resource.Id.textViewDataTitle);
            if (this.type != 3)
            {
                playButton = (ImageView)view.FindViewById(Resource.Id.playButton);
            }

            frameLayoutYoutube = (FrameLayout)view.FindViewById(Resource.Id.frameLayoutYoutue);
            if (this.type != 3)
            {
                linearOverWebView = (LinearLayout)view.FindViewById(Resource.Id.ll_mask);
                videoView = (TextureView)view.FindViewById(Resource.Id.videoView);
                binButton = (ImageView)view.FindViewById(Resource.Id.binButton);
                // Delete asks for confirmation first. Only the OK callback, OnOkDelete, raises
                // OnRecycle, and the cancel callback is null.
                binButton.Click += delegate
                {
                    userDialog.AlertWithCancel(XLabs.Ioc.Resolver.Resolve<Bellalix.Utils.Tools.ILocalize>().GetString("FullPostDelete"), string.Empty, string.Empty, string.Empty, OnOkDelete, null);
                };
            }

            title = (TextView)view.FindViewById(Resource.Id.titleHeader);
            if (this.type != 3)
            {
                fullScreenIcon = (ImageView)view.FindViewById(Resource.Id.fullscreenIcon);
            }

            relativeLayoutVideoContent = (RelativeLayout)view.FindViewById(Resource.Id.relativeLayoutMediaContent);
            relativeLayoutInfoContent = (RelativeLayout)view.FindViewById(Resource.Id.relativeLayoutInfoContent);

            backButton = (ImageView)this.view.FindViewById(Resource.Id.backButton);
            backButtonHeader = (ImageView)this.view.FindViewById(Resource.Id.backButtonHeader);

            // Either back button may be absent from the layout. Both pop the current activity's
            // support fragment back stack.
            if (backButtonHeader != null)
                backButtonHeader.Click += delegate
                {
                    ((FragmentActivity)DroidApplication.currentActivity).SupportFragmentManager.PopBackStack();
                };

            if (backButton != null)
                backButton.Click += delegate
                {
                    ((FragmentActivity)DroidApplication.currentActivity).SupportFragmentManager.PopBackStack();
                };

            if (this.type != 3)
            {
                textSpace = this.view.FindViewById(Resource.Id.textSpace);
            }

            TypefaceStyle style = TypefaceStyle.Normal;

            // Date, title and content use the light font and the name uses bold, all in normal
            // style.
            date.SetTypeface(Factory.Fonts.Get(FontType.Light), style);
            name.SetTypeface(Factory.Fonts.Get(FontType.Bold), style);
            title.SetTypeface(Factory.Fonts.Get(FontType.Light), style);
            content.SetTypeface(Factory.Fonts.Get(FontType.Light), style);

            // The root view is sized to App.ScreenWidth by App.ScreenHeight, truncated to int.
            this.view.LayoutParameters.Width = (int)App.ScreenWidth;
            this.view.LayoutParameters.Height = (int)App.ScreenHeight;
            this.view.RequestLayout();
            DataTitle.Visibility = ViewStates.Gone;
        }

        public void SetCustomFullPostView()
        {
            // The header takes the channel name. The text color is picked from the channel color
            // through ColorsFactory, replacing the white set just before, and the background uses
            // the channel color itself.
            title.Text = DroidApplication.CurrentChannel.Name;
            title.SetTextColor(Android.Graphics.Color.White);
            title.SetTextColor(colorServices.GetColor(ColorsFactory.GetTextColor(DroidApplication.CurrentChannel.Color)));
            headerRelativeLayout.SetBackgroundColor(colorServices.GetColor(DroidApplication.CurrentChannel.Color));

            // postBase must already be set through SetInfo, because the GetType call below
            // dereferences it without a null test.
            CheckTypeFullPost();

            // Only posts of exact type YoutubeVideoPost or TextPost show the colored header, with
            // the header back button replacing the plain one.
            if ((postBase.GetType() == typeof(YoutubeVideoPost))
                || (postBase.GetType() == typeof(TextPost)))
            {
                headerRelativeLayout.Visibility = ViewStates.Visible;
                if (backButton != null)
                {
                    backButton.Visibility = ViewStates.Gone;
                }

                if (backButtonHeader != null)
                {
                    backButtonHeader.Visibility = ViewStates.Visible;
                }
            }
            else
            {
                headerRelativeLayout.Visibility = ViewStates.Gone;
            }

            // The bin button shows only for editable posts, and is touched only on layouts other
            // than type 3.
            if (postBase != null
                && postBase.IsEditable)
            {
                if (type != 3)
                {
                    binButton.Visibility = ViewStates.Visible;
                }
            }
            else
            {
                if (type != 3)
                {
                    binButton.Visibility = ViewStates.Gone;
                }
            }
        }

        public void SetInfo(PostBase postBase, int type)
        {
            this.postBase = postBase;
            this.type = type;
        }

        public void OnDestroyView()
        {
            // Nothing is stopped unless isPlaying is true.
            if (isPlaying)
            {
                if (listenerYoutube != null)
                {
                    listenerYoutube.Stop();
                    // Clears the application-wide reference after stopping, so it no longer points
                    // at this listener.
                    DroidApplication.youtubeListener = null;
                }

                if (videoView != null && videoPlayerController != null)
                {
                    videoPlayerController.StopVideo();
                    // Clears the application-wide full-post reference once the video has stopped.
                    DroidApplication.fullPostView = null;
                }
            }
        }

        /// <summary>
        /// Full screen passes ScreenHeight as width and ScreenWidth as height, so a 1080×1920
        /// screen gives a 1920×1080 frame. Leaving full screen passes them back in normal order.
        /// </summary>
        public void SetFullScreenLayout(bool setFullScreen = false)
        {
            if (setFullScreen)
            {
                // With a video listener set, only the outer frame and root view are resized. The
                // header, info and video views keep their state.
                if (listenerYoutube != null)
                {
                    ((Activity)DroidApplication.currentActivity).FindViewById(Resource.Id.fullpostFrame).LayoutParameters = new RelativeLayout.LayoutParams((int)App.ScreenHeight, (int)App.ScreenWidth); ;
                    view.LayoutParameters = new FrameLayout.LayoutParams((int)App.ScreenHeight, (int)App.ScreenWidth);
                    return;
                }

                ((Activity)DroidApplication.currentActivity).FindViewById(Resource.Id.fullpostFrame).LayoutParameters = new RelativeLayout.LayoutParams((int)App.ScreenHeight, (int)App.ScreenWidth); ;
                view.LayoutParameters = new FrameLayout.LayoutParams((int)App.ScreenHeight, (int)App.ScreenWidth);
                headerRelativeLayout.Visibility = ViewStates.Gone;
                relativeLayoutInfoContent.Visibility = ViewStates.Gone;

                if (type != 3)
                {
                    // Saves the video params before replacing them so the exit path can restore
                    // them. The cast requires the video view's parent to be a RelativeLayout.
                    oldLayoutParams = (RelativeLayout.LayoutParams)videoView.LayoutParameters;

                    videoView.LayoutParameters = new RelativeLayout.LayoutParams((int)App.ScreenHeight, (int)App.ScreenWidth);
                    linearOverWebView.LayoutParameters = new RelativeLayout.LayoutParams((int)App.ScreenHeight, (int)App.ScreenWidth);
                }
            }
            else
            {
                if (listenerYoutube != null)
                {
                    ((Activity)DroidApplication.currentActivity).FindViewById(Resource.Id.fullpostFrame).LayoutParameters = new RelativeLayout.LayoutParams((int)App.ScreenWidth, (int)App.ScreenHeight); ;
                    view.LayoutParameters = new FrameLayout.LayoutParams((int)App.ScreenWidth, (int)App.ScreenHeight);
                    return;
                }

                // If the frame is not found on exit, nothing is changed.
                var view2 = ((Activity)DroidApplication.currentActivity).FindViewById(Resource.Id.fullpostFrame);
                if (view2 != null)
                {
                    view2.LayoutParameters = new RelativeLayout.LayoutParams((int)App.ScreenWidth, (int)App.ScreenHeight); ;
                    view.LayoutParameters = new FrameLayout.LayoutParams((int)App.ScreenWidth, (int)App.ScreenHeight);
                    headerRelativeLayout.Visibility = ViewStates.Gone;
                    // Info content comes back, but the header stays hidden after leaving full
                    // screen.
                    relativeLayoutInfoContent.Visibility = ViewStates.Visible;

                    // The mask over the video receives the same saved params object as the video
                    // view.
                    if (oldLayoutParams != null
                        && type != 3)
                    {
                        videoView.LayoutParameters = oldLayoutParams;
                        linearOverWebView.LayoutParameters = oldLayoutParams;
                    }
                }
            }
        }

        /// <summary>
        /// Picks the drawable for the post's social network type. Any other type leaves the icon
        /// unchanged.
        /// </summary>
        void SetIconSocialMedia(ImageView currentIcon, PostBase channel)
        {
            if (channel.SocialNetworkType == SocialNetworkType.Facebook)
            {
                currentIcon.SetImageResource(Resource.Drawable.ic_post_facebook);
            }
            else if (channel.SocialNetworkType == SocialNetworkType.Instagram)
            {
                currentIcon.SetImageResource(Resource.Drawable.ic_post_instagram);
            }
            else if (channel.SocialNetworkType == SocialNetworkType.Twitter)
            {
                currentIcon.SetImageResource(Resource.Drawable.ic_post_twitter);
            }
            else if (channel.SocialNetworkType == SocialNetworkType.Youtube)
            {
                currentIcon.SetImageResource(Resource.Drawable.ic_post_youtube);
            }
            else if (channel.SocialNetworkType == SocialNetworkType.Joomag)
            {
                currentIcon.SetImageResource(Resource.Drawable.ic_post_mivalor);
            }
        }

        void SetUrlLinks(TextView textView)
        {
            // Linkify makes web addresses, emails, phone numbers and map addresses in the text
            // clickable, and the links are drawn in black.
            Android.Text.Util.Linkify.AddLinks(textView, Android.Text.Util.MatchOptions.All);
            textView.SetLinkTextColor(Android.Graphics.Color.Black);
        }

        void VisualizeUserImage(string imageUrl)
        {
            // Loads the avatar with the same placeholder for loading and for errors, without the
            // fade animation. The current activity must be a FragmentActivity for the cast.
            Glide.With((FragmentActivity)DroidApplication.currentActivity).Load(imageUrl).
            Placeholder(Resource.Drawable.placeholder_320_x_320). //this line is optional if you want to show something as placeholder on image loading
            Error(Resource.Drawable.placeholder_320_x_320).
            DontAnimate().
            Into(imageUser);
        }

        void OnOkDelete()
        {
            OnRecycle(this, postBase.Id);
        }

        /// <summary>
        /// Applies the same light font and normal style the constructor gives the date, title and
        /// content.
        /// </summary>
        private void SetTextType(TextView textView)
        {
            TypefaceStyle style = TypefaceStyle.Normal;

            textView.SetTypeface(Factory.Fonts.Get(FontType.Light), style);
        }

        /// <summary>
        /// Switches the video controller between pause and play and keeps isPlaying in step.
        /// videoPlayerController must be set before this runs.
        /// </summary>
        void xt(object sender, EventArgs e)
        {
            if (isPlaying)
            {
                videoPlayerController.Pause();
                isPlaying = false;
            }
            else
            {
                videoPlayerController.Play();
                isPlaying = true;
            }
        }
    }
}
