/*
 * Fills the full-post screen from postBase. The author name and image fall back to the channel's,
 * and the duration text, linked content and optional title are set. The post type then picks the
 * media area. A YouTube post records a listener with its stream URL, or its link when that URL is
 * empty, in shared app state. Other video posts get a player on the texture view. Image posts load
 * their first image and hide the video controls, and anything else hides the media area.
 */
using Android.Views;
using Bellalix.Models.Views;
using Com.Bumptech.Glide;
using Mivalor.Droid.CustomControls.Players;
using Mivalor.Utils;

namespace Mivalor.Droid.Views.FullPosts
{
    public partial class FullPostsView
    {
        void CheckTypeFullPost()
        {
            name.Text = postBase.User?.Name ?? postBase.ChannelName;
            date.Text = Utilities.ConvertToDuration(postBase.StartTime, postBase.Time, postBase.IsInfinite);
            content.Text = postBase.TextData;
            SetUrlLinks(content);
            SetIconSocialMedia(socialIcon, postBase);
            VisualizeUserImage(postBase.User?.Image ?? postBase.ChannelImage);
            if (!string.IsNullOrWhiteSpace(postBase.Title))
            {
                DataTitle.Text = postBase.Title;
                SetTextType(DataTitle);
                DataTitle.Visibility = ViewStates.Visible;
            }

            if (postBase is YoutubeVideoPost youtubePost)
            {
                listenerYoutube = new YoutubeListener(string.IsNullOrEmpty(youtubePost.StremUrl) ? youtubePost.Link : youtubePost.StremUrl);
                listenerYoutube.Play();
                // Stored in DroidApplication so other code can reach the listener and this view,
                // e.g. ChangeOrientationFullPosts calls back into fullPostView.
                DroidApplication.youtubeListener = listenerYoutube;
                DroidApplication.fullPostView = this;
                isPlaying = true;
            }
            else if (postBase is VideoPostBase videoPost)
            {
                LoadImage(videoPost.ImageData?.Url);
                videoPlayerController = new VideoPlayerController(null, videoView, Android.Net.Uri.Parse(videoPost.StremUrl), videoPost.VideoWidth, videoPost.VideoHeight);
                // The controller is also the texture view's surface texture listener.
                videoView.SurfaceTextureListener = videoPlayerController;
                videoView.Visibility = ViewStates.Visible;
                playButton.Click += xt;
                DroidApplication.fullPostView = this;
                isPlaying = true;
            }
            else if (postBase is ImagePost imagePost && imagePost.Images.Count > 0)
            {
                LoadImage(imagePost.Images[0].Url);
                HideVideo();
            }
            else
            {
                relativeLayoutVideoContent.Visibility = ViewStates.Gone;
                HideVideo();
            }
        }

        void LoadImage(string url)
        {
            // Without an image view or a URL the current image stays as it is.
            if (imageView == null || string.IsNullOrEmpty(url))
            {
                return;
            }
            Glide.With(DroidApplication.currentActivity)
                .Load(url)
                .Placeholder(Resource.Drawable.placeholder_320_x_320)
                .Error(Resource.Drawable.placeholder_320_x_320)
                .Into(imageView);
        }

        void HideVideo()
        {
            // A type of 3 keeps all the video views visible.
            if (type == 3)
            {
                return;
            }
            videoView.Visibility = ViewStates.Gone;
            linearOverWebView.Visibility = ViewStates.Gone;
            playButton.Visibility = ViewStates.Gone;
            fullScreenIcon.Visibility = ViewStates.Gone;
        }
    }
}
