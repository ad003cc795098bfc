/*
 * Cache contract for server categories and four lists of predictive items (music, radio, podcast
 * and tunemoji). Each list is read through a Get method and written through a matching Upload
 * method. Radio and podcast items share the PredictiveItemRadioPodcast type but have their own
 * getters and uploaders.
 */
using Bellalix.Models.Server.Channels;
using Bellalix.Models.Server.Predictive;
using System.Collections.Generic;

namespace Bellalix.Channels.Logic.Cache
{
    public interface ICategoriesDataCache : ICacheManager
    {
        IEnumerable<Category> GetCategories();

        IEnumerable<PredictiveItemMusic> GetMusicItems();

        IEnumerable<PredictiveItemRadioPodcast> GetRadioItems();

        IEnumerable<PredictiveItemRadioPodcast> GetPodcastItems();

        IEnumerable<PredictiveItemTunemoji> GetTunemojiItems();

        void Upload(IEnumerable<Category> categories);

        void UploadMusic(IEnumerable<PredictiveItemMusic> musicItems);

        void UploadRadio(IEnumerable<PredictiveItemRadioPodcast> radioItems);

        void UploadPodcast(IEnumerable<PredictiveItemRadioPodcast> podcastItems);

        void UploadTunemoji(IEnumerable<PredictiveItemTunemoji> tunemojiItems);
    }
}
