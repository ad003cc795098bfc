/*
 * Picks the timeline view kind for a post by comparing the post's exact runtime type against a
 * fixed list of post classes. Image posts are split further: those with text get a combined
 * text-and-image view, and those without text are routed by the shape of their first image. Any
 * post that matches no branch gets the plain text view.
 */
using Android.Support.V4.App;
using Android.Widget;
using Bellalix.Models.Views;
using Mivalor.Droid.Factory;
using XLabs.Ioc;
using Android.Support.V7.Widget;
using Bellalix.Models.Channels;

namespace Mivalor.Droid.Views.Helper
{
    public static class CheckItemType
    {
        /// <summary>
        /// The checks use exact type equality, so a subclass of a listed post type matches none of
        /// the branches and gets the TextView default. A null post throws at the first GetType
        /// call.
        /// </summary>
        public static TypePostTimeLine CheckType(PostBase post)
        {
            if (post.GetType() == typeof(TextPost))
            {
                return TypePostTimeLine.TextView;
            }
            else if (post.GetType() == typeof(ImagePost))
            {
                // Text that is null, empty or whitespace counts as no text, so that image post is
                // routed by image shape. Any real text sends it to TextImageView whatever its
                // images look like.
                if (string.IsNullOrWhiteSpace(post.TextData))
                {
                    // Only the first image's shape is looked at; the shapes of any other images in
                    // the post play no part.
                    if (((ImagePost)post).Images[0].Shape == ImageShape.Square)
                    {
                        return TypePostTimeLine.ImageSquareView;
                    }
                    if (((ImagePost)post).Images[0].Shape == ImageShape.Cover)
                    {
                        return TypePostTimeLine.ImageCoverView;
                    }

                    if (((ImagePost)post).Images[0].Shape == ImageShape.Rectangle)
                    {
                        return TypePostTimeLine.ImageView;
                    }
                }
                else
                {
                    return TypePostTimeLine.TextImageView;
                }
            }
            else if (post.GetType() == typeof(VideoPost))
            {
                return TypePostTimeLine.VideoView;
            }
            else if (post.GetType() == typeof(YoutubeVideoPost))
            {
                return TypePostTimeLine.YouTubeView;
            }
            else if (post.GetType() == typeof(RssPost))
            {
                return TypePostTimeLine.RssView;
            }
            else if (post.GetType() == typeof(MultiNetworkPost))
            {
                return TypePostTimeLine.MultiView;
            }
            else if (post.GetType() == typeof(TopPost))
            {
                return TypePostTimeLine.TopPostView;
            }
            else if (post.GetType() == typeof(PodcastPost))
            {
                return TypePostTimeLine.AudioView;
            }
            else if (post.GetType() == typeof(RadioPost))
            {
                return TypePostTimeLine.RadioView;
            }else if (post.GetType() == typeof(PlaylistPost))
            {
                return TypePostTimeLine.PlaylistView;
            }
            // Default result. It covers unlisted post types and text-less image posts whose first
            // image is not Square, Cover or Rectangle.
            return TypePostTimeLine.TextView;
        }
    }
}
