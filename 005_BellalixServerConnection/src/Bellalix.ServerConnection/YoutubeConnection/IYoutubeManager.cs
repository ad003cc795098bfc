/*
 * YouTube contract standing apart from ISocialManager: videos arrive through OnVideosRetrieved as
 * a Youtube object, while search, likes and own data are returned directly. Every network call
 * takes a CancellationToken, and GetVideos has an overload with a date and quantity.
 */
using System;
using System.Threading.Tasks;
using Bellalix.Models.Server.SocialMedia.Youtube;
using Bellalix.Models.Server.Users;
using System.Threading;

namespace Bellalix.ServerConnection.YoutubeConnection
{
    public interface IYoutubeManager
    {
        event EventHandler<Youtube> OnVideosRetrieved;
        void SetCurrentAccount(Identity identity);
        Task GetVideos(string accountId, CancellationToken cancellationToken);
        Task GetVideos(string accountId, DateTime date, int quantity, CancellationToken cancellationToken);
        /// <summary>
        /// type defaults to YoutubeSearchType.None when omitted.
        /// </summary>
        Task<Youtube> Search(string stringToSearch, CancellationToken cancellationToken, YoutubeSearchType type = YoutubeSearchType.None);
        Task<bool> LikePost(string videoId, YoutubeLikeType youtubeLike, CancellationToken cancellationToken);
        /// <summary>
        /// Takes a concrete List of video ids rather than an interface.
        /// </summary>
        Task<YoutubeLikes> GetLikes(System.Collections.Generic.List<string> videoIds, CancellationToken cancellationToken);
        Task<YoutubeInfo> GetMyData(CancellationToken cancellationToken);
    }

    /// <summary>
    /// The capitalised members are aliases with the same values: none and None are 0, like and Like
    /// are 1, and dislike is 2 with no capitalised alias.
    /// </summary>
    public enum YoutubeLikeType
    {
        none,
        like,
        dislike,
        None = none,
        Like = like,
    }

    /// <summary>
    /// No explicit values, so None is 0 and the default for an unset field, through Video at 3.
    /// </summary>
    public enum YoutubeSearchType
    {
        None,
        Channel,
        Playlist,
        Video
    }
}
