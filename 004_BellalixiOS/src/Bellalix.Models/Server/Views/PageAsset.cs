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

        Empty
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
        
        RadioPost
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
