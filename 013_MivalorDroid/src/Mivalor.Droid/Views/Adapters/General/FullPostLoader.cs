/*
 * Opens the full view of a timeline post, choosing the action from the type that
 * CheckItemType.CheckType reports. Image, text and video types resolve a full-screen controller
 * from the XLabs container, load the post into it and open it as a fragment. RSS posts open a web
 * fragment on the item URL. Podcast, playlist and live music posts show the shared mini player
 * instead. Types not listed, such as multinetwork or top posts, match no case and nothing happens.
 */
using Mivalor.Droid.Views.Helper;
using Bellalix.Models.Views;
using Mivalor.ViewControllers.Timeline;
using Mivalor.Droid.Views.TimelineView;
using Android;
using Android.Support.V4.App;
using XLabs.Ioc;


namespace Mivalor.Droid.Views.Adapters.General
{
	public class FullPostLoader : IFullPostLoader
	{
	    /// <summary>
	    /// Holds the controller from the most recent image, text or video load; each such call
	    /// overwrites it, and no other member here reads it.
	    /// </summary>
	    private IFullScreenViewController fullPostFragmentImagePost;

        public void LoadFullPost(PostBase post)
        {
            var type = CheckItemType.CheckType(post);

            switch (type)
            {
				case TypePostTimeLine.ImagePost:
					if (post.IsLive) {
						// The resolved controller is cast to a support Fragment when it is opened,
						// so the registered implementation has to derive from Fragment, or the
						// cast throws InvalidCastException.
						fullPostFragmentImagePost = Resolver.Resolve<IFullScreenViewController>();
						fullPostFragmentImagePost.Load(post, (int)type);
						DroidApplication.OpenFragmentFullPost((Fragment)fullPostFragmentImagePost);
						break;
					}
					fullPostFragmentImagePost = Resolver.Resolve<IFullScreenViewController>();
					fullPostFragmentImagePost.Load(post, (int)type);
					DroidApplication.OpenFragmentFullPost((Fragment)fullPostFragmentImagePost);
					break;
                case TypePostTimeLine.TextPost:
                case TypePostTimeLine.VideoPost:
                case TypePostTimeLine.YouTubePost:
                case TypePostTimeLine.ImageSquarePost:
                case TypePostTimeLine.ImageVerticalPost:
                case TypePostTimeLine.ImageRectanglePost:
                    // These types go through the same three steps as image posts: resolve a fresh
                    // controller, load the post with its type as an int, then open it.
                    fullPostFragmentImagePost = Resolver.Resolve<IFullScreenViewController>();
                    fullPostFragmentImagePost.Load(post, (int)type);
                    DroidApplication.OpenFragmentFullPost((Fragment)fullPostFragmentImagePost);
                    break;
                	case TypePostTimeLine.RssFeedPost:
                // The post must really be an RssPost for this cast to succeed; the web fragment is
                // built from Item.Url with false as its second argument.
                DroidApplication.OpenFragmentFullPost(new WebFragment(((RssPost) post).Item.Url,false));
                break;
				case TypePostTimeLine.PodcastPost:
				// CurrentPostPosition is cast to int before the player receives it as the position
				// within the playlist.
				DroidApplication.viewPlayer.ShowViewMiniPlayer(Bellalix.Models.Music.MusicListType.Podcast, ((PodcastPost) post).Playlist, (int) ((PodcastPost) post).CurrentPostPosition);
				// Each audio branch shows the mini player first and then sets its ActiveChannelId
				// to DroidApplication.id.
				DroidApplication.viewPlayer.ActiveChannelId = DroidApplication.id;
				break;
				case TypePostTimeLine.PlaylistPost:
				DroidApplication.viewPlayer.ShowViewMiniPlayer(Bellalix.Models.Music.MusicListType.Playlist, ((PlaylistPost) post).Playlist, (int) ((PlaylistPost) post).CurrentPostPosition);
				DroidApplication.viewPlayer.ActiveChannelId = DroidApplication.id;
				break;
				case TypePostTimeLine.LiveMusicPost:
				DroidApplication.viewPlayer.ShowViewMiniPlayer(Bellalix.Models.Music.MusicListType.Radios, ((AudioPost)post).Playlist, ((AudioPost)post).Position);
                DroidApplication.viewPlayer.ActiveChannelId = DroidApplication.id;
                break;
            }
        }
	}
}
