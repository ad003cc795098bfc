/*
 * Enumerations shared by the channel, media, asset and access models; none holds logic, so what
 * matters is the numeric values. These follow C# rules: an unassigned first member is 0, and each
 * unassigned member is one more than the member written before it in source. Many enums add alias
 * names equal to an earlier member, so two names store the same number and cannot be told apart
 * once stored.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Bellalix.Models.Channels
{
    public enum BuzzTypes
    {
        None = 0,
        Mivalor = 1,
        Twitter = 2,
        Facebook = 3,
        Instagram = 4,
        Youtube = 5
    }

    public enum MediaType
    {
        None,
        Image,
        Video,
        Audio,
        ExternalContent,
        Text,
        Url
    }

    public enum MicroformatType
    {
        None,
        FreeFormat,
        Story
    }

    public enum ChannelCategoryTypes
    {
        Favorites,
        Music,
        Sport,
        People,
        Gamer,
        Fun,
        Culture,
        LifeStyle,
        News,
        Seven
    }

    public enum LiveType
    {
        None,
        Soccer,
        VideoStream
    }

    /// <summary>
    /// Members run from Channel 0 to Discography 24. The alias block adds no new values: Discovery
    /// equals All (8) and standard equals Social (12).
    /// </summary>
    public enum ChannelType
    {
        Channel,
        Story,
        Challenge,
        Drop,
        Playlist,
        Radio,
        Podcast,
        Tunemoji,
        All,
        Any,
        Unknown,
        Music,
        Social,
        Multinetwork,
        MivalorChannel,
        MusicPlaylist,
        music_hotspot,
        MySubscriptions,
        Curated,
        Magazine,
        AutomaticPlaylist,
        Persona,
        TuneTribe,
        Traditional,
        Discography,
        RADIO = Radio,
        TuneMoji = Tunemoji,
        music = Music,
        podcast = Podcast,
        playlist = Playlist,
        standard = Social,
        Discovery = All
    }

    /// <summary>
    /// YoutubeVideo is 1, so Youtube and Stream take 3 and 4; a default value of 0 has no name.
    /// </summary>
    public enum ExternalContentType
    {
        YoutubeVideo = 1,
        LiveFeed = 2,
        Youtube,
        Stream
    }

    public enum AccessType
    {
        Private,
        Public,
        InsideTheRadius,
        Followers,
        PublicChannel
    }

    public enum ClipsType
    {
        Local = 1,
        Youtube = 2,
        Vimeo = 3,
        MPEGDash = 4,
        HLS = 5,
        RTSP = 6
    }

	public enum FacebookMediaContentType {
		// 0: Photo, 1: Video, 2: Link, 3: Event, 4: Status
		Photo, Video, Link, Event, Status
	}
	

    public enum LiveVideoState
    {
        NotStarted = 0,
        OnLive = 1,
        Vod = 2
    }

    /// <summary>
    /// YotubeVideo shares the value 2 with Youtube.
    /// </summary>
    public enum VideoTypes
    {
        Local = 1,
        Youtube = 2,
        Vimeo = 3,
        Live = 4,
        YotubeVideo = Youtube
    }

    /// <summary>
    /// The implicit members continue from Premium: All 3, AllButAll 4, SubscriptionNotExists 5,
    /// Free 6.
    /// </summary>
    public enum MusicAccessTypeId
    {
        Full = 0,
        Plus = 1,
        Premium = 2,
        All,
        AllButAll,
        SubscriptionNotExists,
        Free
    }

    public enum ImageShape
    {
        /// <summary>
        /// Thumbnails
        /// </summary>
        Square = 0,
        /// <summary>
        /// Background Images
        /// </summary>
        Horizontal = 1,
        /// <summary>
        /// TimeLine
        /// </summary>
        Vertical = 2,
        /// <summary>
        /// Rectangle takes 3 and Cover takes 4; Rectangule below is a second name for 3.
        /// </summary>
        Rectangle,
        Cover,
        Rectangule = Rectangle
    }

    public enum MultinetworkType
    {

        Multinetwork = 0,

        GroupStory = 1,

        TopPost = 2,

        Music = 3,
        /// <summary>
        /// Network continues at 4 after Music 3, and the values run on to Url at 8.
        /// </summary>
        Network,
        SocialNetworkPost,
        Disney,
        Playlist,
        Url
    }

    public enum DropType
    {
        Channel,
        Story,
        Challenge,
        ChannelContent
    }

    public enum SubscriptionType
    {
        None,
        Profile,
        Mine,
        Following,
        Owned,
        Subscribed,
        SUBSCRIPTION
    }

    //Group Story or  posts
    public enum ChannelElements
    {
        Viewer,
        Asset
    }

    /// <summary>
    /// StringEnumConverter makes Json.NET write the member name rather than the number, so renaming
    /// a member changes the JSON text even though its number stays.
    /// </summary>
    [JsonConverter(typeof(StringEnumConverter))]
    public enum AssetType
    {
        //Cuidado porque estos id's estan comunes en lado Cliente y en el Servidor        
        Music = 0,

        News = 4,

        Buzz = 5,

        Photos = 2,

        Video = 3,

        All = 6,

        Live = 8,

        Reload = 9,

        Dummy = 10,

        Multinetwork = 11,

        RssNews = 12,
        
        Playlist = 13,

        Radios = 14,

        Podcasts = 15,
        /// <summary>
        /// Audio follows Podcasts in source order, not numeric order, so it is 16 and the list ends
        /// with Podcast at 24. The values 1 and 7 have no member.
        /// </summary>
        Audio,
        Rss,
        Split,
        RadioType,
        VideoYoutube,
        Vevo,
        YoutubeMusic,
        Spotify,
        Podcast
    }
}
