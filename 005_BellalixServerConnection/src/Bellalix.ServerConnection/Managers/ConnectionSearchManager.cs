/*
 * Builds query strings for the channel, magazine, radio/podcast, track and tunemoji searches and
 * sends them through the base Get with the caller's cancellation token. Each method picks a URL
 * shape from the optional filters that are present, formats the values straight into the path and
 * returns the Data list of the GenericModel envelope. Search and SearchMagazines branch first on
 * category and then on channel type. RadioPodcastSearch instead assembles its query from pieces
 * and drops the empty ones.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Bellalix.Models.Channels;
using Bellalix.Models.Server.AudioAsset.Music;
using Bellalix.Models.Server.Channels;
using Bellalix.Models.Server.Predictive;
using Bellalix.Models.Server.TuneMojis;
using Track = Bellalix.Models.Server.AudioAsset.Music.Track;
using Bellalix.Services.Analytics;
using Bellalix.Utils;
using Bellalix.Utils.AppMessage;
using Bellalix.Utils.LogServices;
using Bellalix.Utils.Tools;

namespace Bellalix.ServerConnection.Managers
{
    public class ConnectionSearchManager : ConnectionManagerBase, IConnectionSearchManager
    {
        public ConnectionSearchManager(ITokenManager tokenManager, ILogService logService, INetworkChecker networkChecker, ILocalize localize, IAnalyticsManager analyticsManager, IUserDialogs userDialogs, IConsoleWriter consoleWriter)
            : base(tokenManager, logService, networkChecker, localize, analyticsManager, userDialogs, consoleWriter)
        {           
        }

        public async Task<IEnumerable<ChannelData>> SearchByUser(string userName, CancellationToken cancellationToken)
        {
            // userName is placed into the path segment as given.
            var result = await Get<Models.Server.Channels.NewModels.GenericModel<List<ChannelData>>>(string.Format("Channels/SearchUsers/{0}", userName), cancellationToken);

            return result.Data;
        }

        /// <summary>
        /// Builds one of four URL forms. Without a category, a typed query also adds
        /// includemychannels=false and includemysubscribedchannels=true. With a category, the
        /// category id is added and those flags are not sent. A TuneMoji type is treated as if no
        /// type were given, so it never reaches the type parameter.
        /// </summary>
        public async Task<IEnumerable<ChannelData>> Search(
            string channelName,
            CancellationToken cancellationToken,
            Category category = null,
            ChannelType? channelType = null,
            int page = 0, int itempsPerPage = 51)
        {
            if (category == null)
            {
                if (channelType.HasValue && channelType != ChannelType.TuneMoji)
                {
                    var tmp = await Get<Models.Server.Channels.NewModels.GenericModel<List<ChannelData>>>(string.Format("channel?name={0}&page={1}&type={2}&itemsPerPage={3}&includemychannels=false&includemysubscribedchannels=true", channelName, page, ((int)channelType.Value), itempsPerPage),cancellationToken);
                    return tmp.Data;
                }
                
                // Reached with no type or with TuneMoji. The name is not normalised on this path,
                // and string.Format renders a null name as empty.
                var tmp2= await Get<Models.Server.Channels.NewModels.GenericModel<List<ChannelData>>>(string.Format("channel?name={0}&page={1}&itemsPerPage={2}", channelName, page, itempsPerPage),cancellationToken);
                return tmp2.Data;
            }

            // Null or whitespace-only names become empty, so the category queries send name= with
            // nothing after it.
            if (string.IsNullOrWhiteSpace(channelName))
            {
                channelName = string.Empty;
            }

            if (channelType.HasValue && channelType != ChannelType.TuneMoji)
            {
                var result = await Get<Models.Server.Channels.NewModels.GenericModel<List<ChannelData>>>(
                    string.Format("channel?name={0}&category={1}&page={2}&type={3}&itemsPerPage={4}", channelName, category.Id, page, ((int)channelType.Value), itempsPerPage),cancellationToken);
                return result?.Data;
            }

            var newResult= await Get<Models.Server.Channels.NewModels.GenericModel<List<ChannelData>>>(
                string.Format("channel?name={0}&category={1}&page={2}&itemsPerPage={3}", channelName, category.Id, page, itempsPerPage),cancellationToken);

            return newResult?.Data;
        }

        /// <summary>
        /// Mirrors Search against channel/magazine, but sends no itemsPerPage and passes TuneMoji
        /// through like any other type.
        /// </summary>
        public async Task<IEnumerable<ChannelData>> SearchMagazines(
           string channelName,
           CancellationToken cancellationToken,
           Category category,
           ChannelType? channelType = null,
           int page = 0)
        {
            if (category == null)
            {
                if (channelType.HasValue)
                {
                    var tmp = await Get<Models.Server.Channels.NewModels.GenericModel<List<ChannelData>>>(
                        string.Format("channel/magazine?name={0}&page={1}&type={2}", channelName, page, ((int)channelType.Value)), cancellationToken);
                    return tmp.Data;
                }

                var tmp2 = await Get<Models.Server.Channels.NewModels.GenericModel<List<ChannelData>>>(
                    string.Format("channel/magazine?name={0}&page={1}", channelName, page), cancellationToken);
                return tmp2.Data;
            }

            if (string.IsNullOrWhiteSpace(channelName))
            {
                channelName = string.Empty;
            }

            if (channelType.HasValue)
            {
                var result = await Get<Models.Server.Channels.NewModels.GenericModel<List<ChannelData>>>(
                    string.Format("channel/magazine?name={0}&category={1}&page={2}&type={3}", channelName, category.Id, page, ((int)channelType.Value)), cancellationToken);
                
                return result?.Data;
            }

            var newResult = await Get<Models.Server.Channels.NewModels.GenericModel<List<ChannelData>>>(
                string.Format("channel/magazine?name={0}&category={1}&page={2}", channelName, category.Id, page), cancellationToken);

            return newResult?.Data;
        }

        public async Task<IEnumerable<ChannelData>> RadioPodcastSearch(string textToSearch, CancellationToken cancellationToken,
            PredictiveItemRadioPodcast category = null,
            ChannelType? channelType = null,
            int page = 0)
        {
            // The page size is fixed at 51 here and does not come from a parameter.
            int itemsPerPage = 51;
            var str = new List<string>();
            str.Add("Channel?");
            // Each optional piece formats to an empty string when its filter is absent, and
            // RemoveAll below drops it. Because itemsPerPage is always present, at least two
            // pieces remain.
            str.Add(channelType.HasValue ? string.Format("type={0}", (int)channelType.Value) : string.Empty);
            str.Add(string.Format(string.IsNullOrEmpty(textToSearch) ? string.Empty : "name={0}", textToSearch));
            str.Add(string.Format(category == null ? string.Empty : "genreID={0}", category?.Id));
            str.Add(string.Format("itemsPerPage={0}", itemsPerPage));
            str.RemoveAll(item => string.IsNullOrWhiteSpace(item));

            var finalStr = string.Empty;
            // The separator is appended after every piece except the first, which already ends in
            // '?', and the last. With no type, the name abc and no genre, the pieces are Channel?,
            // name=abc and itemsPerPage=51, giving Channel?name=abc&itemsPerPage=51.
            for (int i = 0; i < str.Count; i++)
            {
                finalStr += str[i];
                if (i > 0 && i < str.Count-1)
                {
                    finalStr += "&";
                }
            }

            var result = await Get<Models.Server.Channels.NewModels.GenericModel<List<ChannelData>>>(finalStr,cancellationToken);
            return result?.Data;
        }

        public async Task<IEnumerable<Track>> MusicSearch(string textToSearch, CancellationToken cancellationToken, int itemsPerPage = 201)
        {
            // The query keys use the filter. prefix, and the default page size is 201.
            var url = string.Format("Channel/SearchTrack?filter.name={0}&filter.itemsPerPage={1}", textToSearch, itemsPerPage);
            var result = await Get<Models.Server.Channels.NewModels.GenericModel<List<Track>>>(url, cancellationToken);

            return result?.Data;
        }

        public async Task<IEnumerable<TuneMoji>> TunemojiSearch(string textToSearch, CancellationToken cancellationToken, int page = 0, int itemsPerPage = 201)
        {
            string url = string.Empty;
            // When ServerApiEnd.XOX is set, category=xox is appended. Otherwise the query carries
            // only the name and the page size.
            if (ServerApiEnd.XOX)
            {
                url = string.Format("Tunemoji?name={0}&itemsPerPage={1}&category=xox",  textToSearch, itemsPerPage);
            }
            else
            {
                url = string.Format("Tunemoji?name={0}&itemsPerPage={1}", textToSearch, itemsPerPage);
            }

            var result = await Get<Models.Server.Channels.NewModels.GenericModel<List<TuneMoji>>>(url, cancellationToken);
            return result?.Data;
        }

        protected override string GetCurrentServerUrl()
        {
            // Uses the same ServerApiEnd.Channels() root as the other managers here.
            return ServerApiEnd.Channels();
        }
    }
}
