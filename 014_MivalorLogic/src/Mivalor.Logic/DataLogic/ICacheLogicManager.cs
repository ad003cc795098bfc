/*
 * Contract for a local cache of channel data and predictive items. It is loaded with Load and
 * polled with IsReady. It hands out and accepts a DataStorage, categories and single channels, and
 * it can be reset or have one content item removed from a channel. It also stores four kinds of
 * predictive items (music, radio, podcast and tunemoji) plus predictive categories, each readable
 * in full or through a filter-string overload.
 */
using Bellalix.Models.Channels;
using Bellalix.Models.Server.Channels;
using Bellalix.Models.Server.Predictive;
using System;
using System.Collections.Generic;

namespace Mivalor.Logic.DataLogic
{
    public interface ICacheLogicManager
    {
        event EventHandler OnMychannalesAreChanged;

        void Load();

        bool IsReady();

        DataStorage GetDataStorage();

        IEnumerable<Category> GetCategories();

        /// <summary>
        /// refreshChannelsIfNecessary defaults to true and forceRefresh defaults to false, so a
        /// plain Upload(dataStorage) call asks for the first behaviour and not the second.
        /// </summary>
        void Upload(DataStorage dataStorage, bool refreshChannelsIfNecessary = true, bool forceRefresh = false);

        void Upload(IEnumerable<Category> categories);

        void Upload(Channel channel);

        void ResetData();

        void RemoveChannelContent(string channelId, string contentId);

        IEnumerable<Category> GetPredictiveCategoryItems();

        IEnumerable<PredictiveItemMusic> GetPredictiveMusicItems();

        IEnumerable<PredictiveItemRadioPodcast> GetPredictiveRadioItems();

        IEnumerable<PredictiveItemRadioPodcast> GetPredictivePodcastItems();

        IEnumerable<PredictiveItemTunemoji> GetPredictiveTunemojiItems();

        void UploadMusic(IEnumerable<PredictiveItemMusic> musicItems);

        void UploadRadio(IEnumerable<PredictiveItemRadioPodcast> radioItems);

        void UploadPodcast(IEnumerable<PredictiveItemRadioPodcast> podcastItems);

        void UploadTunemoji(IEnumerable<PredictiveItemTunemoji> tunemojiItems);

        /// <summary>
        /// Each filtered getter mirrors an unfiltered overload above. Radio and podcast items share
        /// the PredictiveItemRadioPodcast type, so only the method chosen tells them apart.
        /// </summary>
        IEnumerable<Category> GetPredictiveCategoryItems(string filterString);

        IEnumerable<PredictiveItemMusic> GetPredictiveMusicItems(string filterString);

        IEnumerable<PredictiveItemRadioPodcast> GetPredictiveRadioItems(string filterString);

        IEnumerable<PredictiveItemRadioPodcast> GetPredictivePodcastItems(string filterString);

        IEnumerable<PredictiveItemTunemoji> GetPredictiveTunemojiItems(string filterString);
    }
}
