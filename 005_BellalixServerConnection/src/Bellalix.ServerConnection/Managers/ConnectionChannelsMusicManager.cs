/*
 * Wraps the music, radio, podcast and tunemoji endpoints of the channels server. Playlist edits go
 * out as small anonymous objects through the base Post and Delete helpers, and catalog lookups
 * come back through Get. Each call unwraps the GenericModel envelope itself, so callers receive a
 * bool, an id or the typed model instead of the wrapper.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Bellalix.Models.Server.Channels;
using Bellalix.Services.Analytics;
using Bellalix.Utils;
using Bellalix.Utils.AppMessage;
using Bellalix.Utils.LogServices;
using Bellalix.Utils.Tools;
using Bellalix.Models.Server.Channels.NewModels;

namespace Bellalix.ServerConnection.Managers
{
    public class ConnectionChannelsMusicManager : ConnectionManagerBase, IConnectionChannelsMusicManager
    {
        public ConnectionChannelsMusicManager(ITokenManager tokenManager, ILogService logService, INetworkChecker networkChecker, ILocalize localize, IAnalyticsManager analyticsManager, IUserDialogs userDialogs, IConsoleWriter consoleWriter)
            : base(tokenManager, logService, networkChecker, localize, analyticsManager, userDialogs, consoleWriter)
        {
        }

        public async Task<bool> AddTrackToPlaylist(string playlistId, string trackId)
        {
            var model = new {playlistId, trackId};

            var saved = await Post<Models.Server.Channels.NewModels.GenericModel<bool>>("music/track", model);

            // The result is the Data flag the server put in the envelope.
            return saved.Data;
        }

        public async Task<int> CreatePlaylist(string name, string color)
        {
            var play = new {name, color};

            var saved = await Post<Models.Server.Channels.NewModels.GenericModel<SaveModel>>("music/playlist", play);

            // The new playlist's id is read from the SaveModel carried in the envelope's Data.
            return saved.Data.Id;
        }

        public async Task<bool> RemoveTrackFromPlaylist(string playlistId, string trackId)
        {
            var model = new {playlistId, trackId};

            var result = await Delete<Models.Server.Channels.NewModels.GenericModel<bool>>("music/track", model);
            
            // Unlike the add and sort calls, success here comes from Error.IsValid on the envelope
            // rather than from its Data flag.
            return result.Error.IsValid;
        }

        public async Task<bool> SortTracksInPlaylist(string playlistId, IList<string> tracks)
        {
            // tracks carries the full ordered list of track ids, sent together with the playlist
            // id to music/track/order.
            var model = new {playlistId, tracks};

            var saved = await Post<Models.Server.Channels.NewModels.GenericModel<bool>>("music/track/order", model);

            return saved.Data;
        }

        public async Task<PredictiveDataMusic> GetMusicItems()
        {
            return await Get<PredictiveDataMusic>("music/category");
        }

        public async Task<PredictiveDataRadioPodcast> GetRadioItems()
        {
            // Radio and podcast genres share the PredictiveDataRadioPodcast model and differ only
            // in their path.
            return await Get<PredictiveDataRadioPodcast>("radio/genres");
        }

        public async Task<PredictiveDataRadioPodcast> GetPodcastItems()
        {
            return await Get<PredictiveDataRadioPodcast>("podcast/genres");
        }

        public async Task<PredictiveDataTunemoji> GetTunemojiItems()
        {
            return await Get<PredictiveDataTunemoji>("tunemoji");
        }

        protected override string GetCurrentServerUrl()
        {
            // Points this manager at ServerApiEnd.Channels(), the same value every other manager
            // in this set returns.
            return ServerApiEnd.Channels();
        }
    }
}
