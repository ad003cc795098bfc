/*
 * Declares channel search, where every search method returns void and takes a CancellationToken,
 * so results reach callers only through the events or FoundChannels. OnUpdateSearch and OnNextPage
 * carry channel lists, and OnDiscoverySearch carries a DiscoverySearch. Load takes a DataStorage
 * and Reset is a separate call. The Predictive methods return sequences directly, with no token or
 * event.
 */
using System;
using System.Collections.Generic;
using System.Threading;

using Bellalix.Models.Channels;
using Bellalix.Models.Server.Channels;
using Bellalix.Models.Server.Predictive;
using Bellalix.Models.Server.SocialMedia.Facebook;
using Bellalix.Models.Views;

namespace Mivalor.Logic.DataLogic.SearchLogic
{
	public interface ISearchManager
	{
		event EventHandler<IList<Channel>> OnUpdateSearch;             
		event EventHandler<IList<Channel>> OnNextPage;
		event EventHandler<DiscoverySearch> OnDiscoverySearch;

		void Load(DataStorage dataStorage);
		void Reset();
		void SearchChannel(string text, CancellationToken cancellationToken, Category category = null, ChannelType? channelType = null);
		void SearchChannel(string text, CancellationToken cancellationToken, PredictiveItemRadioPodcast radioPodcastCategory = null, ChannelType? channelType = null);
		/// <summary>
		/// Every parameter after the token is optional in all three overloads, so a call with only
		/// text and token matches each of them; a named or typed filter argument picks one.
		/// </summary>
		void SearchChannel(string text, CancellationToken cancellationToken, ChannelType? channelType = null);
		/// <summary>
		/// Takes the same parameters as the Category overload of SearchChannel, but has its own
		/// name.
		/// </summary>
		void SearchChannelsAndMagazines(string text, CancellationToken cancellationToken, Category category = null, ChannelType? channelType = null);
		/// <summary>
		/// Takes no text or filter, so the query it extends cannot come from its arguments.
		/// </summary>
		void GetMoreResults(CancellationToken cancellationToken);
		IEnumerable<Channel> FoundChannels { get; }
		IEnumerable<Category> PredictiveCategory(string text);
		IEnumerable<Channel> PredictiveChannel(string text);
		IEnumerable<Channel> PredictiveChannel(string text, ChannelType channelType);
		/// <summary>
		/// Takes only a channel type and no search text.
		/// </summary>
		IEnumerable<Channel> PredictiveFavorites(ChannelType channelType);
		void SearchTunemoji(string searchingText, CancellationToken cancellationToken);
		/// <summary>
		/// As with SearchChannel, the music filter and channel type default to null.
		/// </summary>
		void SearchMusic(string searchingText, CancellationToken cancellationToken, PredictiveItemMusic musicCategory = null, ChannelType? channelType = null);
	}
}
