/*
 * Search contract on top of IConnectionManager for channels by name or user, radio and podcasts,
 * tunemojis, music tracks and magazines. Each call takes a CancellationToken; the defaults differ
 * per call, for example 51 items per page for channels and 201 for tunemojis and tracks.
 */
using Bellalix.Models.Channels;
using Bellalix.Models.Server.AudioAsset.Music;
using Bellalix.Models.Server.Channels;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Bellalix.Models.Server.Predictive;
using Bellalix.Models.Server.TuneMojis;
using Track = Bellalix.Models.Server.AudioAsset.Music.Track;

namespace Bellalix.ServerConnection.Managers
{
    public interface IConnectionSearchManager : IConnectionManager
    {
        Task<IEnumerable<ChannelData>> SearchByUser(string userName, CancellationToken cancellationToken);
        /// <summary>
        /// When omitted, category and channelType are null, page is 0 and itempsPerPage is 51.
        /// </summary>
        Task<IEnumerable<ChannelData>> Search(string channelName, CancellationToken cancellationToken, Category category = null,
            ChannelType? channelType = null, int page = 0, int itempsPerPage = 51);
        /// <summary>
        /// musicCategory is required here; there is no items-per-page parameter, unlike Search.
        /// </summary>
        Task<IEnumerable<ChannelData>> RadioPodcastSearch(string channelName, CancellationToken cancellationToken, PredictiveItemRadioPodcast musicCategory, ChannelType? channelType = null, int page = 0);
        Task<IEnumerable<TuneMoji>> TunemojiSearch(string channelName, CancellationToken cancellationToken, int page = 0, int itemsPerPage = 201);
        /// <summary>
        /// Takes no page argument, only itemsPerPage, which defaults to 201.
        /// </summary>
        Task<IEnumerable<Track>> MusicSearch(string textToSearch, CancellationToken cancellationToken, int itemsPerPage = 201);
        Task<IEnumerable<ChannelData>> SearchMagazines(string channelName, CancellationToken cancellationToken, Category category = null, ChannelType? channelType = null, int page = 0);
    }
}
