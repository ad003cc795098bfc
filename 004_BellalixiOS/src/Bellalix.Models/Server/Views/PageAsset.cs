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
        TextOnly,
        TextView,
        ImageText,
        ImageView,
        ImageSquare,
        ImageSquareView,
        ImageVertical,
        ImageHorizontal,
        ImageCoverView,
        ImageRectanglePost,
        TextImageView,
        VideoText,
        VideoView,
        Youtube,
        YouTubePost,
        YouTubeView,
        Rss,
        RssFeedPost,
        RssView,
        Multinetwork,
        MultinetworkPosts,
        MultiView,
        Top,
        TopPosts,
        TopPostView,
        Podcast,
        Playlist,
        PlaylistView,
        AudioPost,
        AudioView,
        RadioView,
        LiveMusicPost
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
