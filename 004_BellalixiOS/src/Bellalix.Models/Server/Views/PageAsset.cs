/*
 * View-level enums for notifications, social networks, timeline post layouts and image kinds. The
 * imported Facebook and Instagram namespaces both declare Data, From, Comments, Images, Datum and
 * CommentsData, so those names can only be used here in qualified form. SocialNetworkType is
 * separate from SocialNetworkTypes in Server.Channels and numbers its members differently:
 * Facebook is 0 here but 2 there.
 */
using Bellalix.Models.Server.SocialMedia.Instagram;
using Bellalix.Models.Server.SocialMedia.Facebook;
using Bellalix.Models.Server.SocialMedia.Twitter;
using Bellalix.Models.Server.Channels;

namespace Bellalix.Models.Views
{
    public enum NotificationType {
        ChannelSocialAnalitics,
        GroupStory,
        BorrowYourCamera
    }

	/// <summary>
	/// None is 11, not 0, so an unset value reads as Facebook.
	/// </summary>
	public enum SocialNetworkType
	{
		Facebook,

		Instagram,

		Twitter,

        Youtube,

        Mivalor,

        News,

        Audio,

        Playlist,

        Radio,

        Podcast,

        Empty,
        None,
        Google,
        Joomag,
        YouTube = Youtube,
        FACEBOOK = Facebook,
        TWITTER = Twitter,
        INSTAGRAM = Instagram,
        YOUTUBE = Youtube
	}
	
	/// <summary>
	/// Thirteen base kinds run from TextPost 0 to RadioPost 12; AudioPost = RadioPost + 1 adds the
	/// only new value, 13.
	/// </summary>
	public enum TypePostTimeLine
	{
		TextPost,

		ImagePost,

		VideoPost,

		YoutubeVideoPost,

        ImageSquarePost,

        ImageVerticalPost,

        ImageHorizontalPost,

        RssPost,

        MultinetworkPost,

        TopPost,

        PodcastPost,

        PlaylistPost,
        
        RadioPost,
        TextOnly = TextPost,
        TextView = TextPost,
        ImageText = ImagePost,
        ImageView = ImageHorizontalPost,
        ImageSquare = ImageSquarePost,
        ImageSquareView = ImageSquarePost,
        ImageVertical = ImageVerticalPost,
        ImageHorizontal = ImageHorizontalPost,
        ImageCoverView = ImageVerticalPost,
        ImageRectanglePost = ImageHorizontalPost,
        TextImageView = ImagePost,
        VideoText = VideoPost,
        VideoView = VideoPost,
        Youtube = YoutubeVideoPost,
        YouTubePost = YoutubeVideoPost,
        YouTubeView = YoutubeVideoPost,
        Rss = RssPost,
        RssFeedPost = RssPost,
        RssView = RssPost,
        Multinetwork = MultinetworkPost,
        MultinetworkPosts = MultinetworkPost,
        MultiView = MultinetworkPost,
        Top = TopPost,
        TopPosts = TopPost,
        TopPostView = TopPost,
        Podcast = PodcastPost,
        Playlist = PlaylistPost,
        PlaylistView = PlaylistPost,
        AudioPost = RadioPost + 1,
        /// <summary>
        /// AudioView maps to PodcastPost (10), not to AudioPost, and LiveMusicPost below shares
        /// RadioPost's 12.
        /// </summary>
        AudioView = PodcastPost,
        RadioView = RadioPost,
        LiveMusicPost = RadioPost
	}
	
	public enum ImageType
	{
		FullScreen,

		Timeline,

		Background,

		Avatar,

		Thumbnail
	}
}
