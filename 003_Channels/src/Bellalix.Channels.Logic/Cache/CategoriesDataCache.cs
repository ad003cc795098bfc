/*
 * Keeps five in-memory lists (categories plus music, radio, podcast and tunemoji predictive items)
 * that mirror JSON strings held in an ISettings store, with one key per list. SetUp must run
 * first: it keeps the store and gives every list an empty value, so the getters return empty lists
 * rather than null before anything is loaded. Initialize then replaces each list whose stored
 * string is not blank. Each Upload method writes its list under its key and keeps a deserialized
 * copy in memory. ResetData empties both memory and store.
 */
using System.Collections.Generic;
using Bellalix.Models.Server.Channels;
using Bellalix.Models.Server.Predictive;
using Newtonsoft.Json;
using Plugin.Settings.Abstractions;

namespace Bellalix.Channels.Logic.Cache
{
    public class CategoriesDataCache: ICategoriesDataCache, ICacheManager
    {
        /// <summary>
        /// Null until SetUp runs, so Initialize, the Upload methods and ResetData throw a
        /// NullReferenceException if called before SetUp.
        /// </summary>
        private ISettings cache;

        private IEnumerable<Category> categories;

        private IEnumerable<PredictiveItemMusic> musicItems;

        private IEnumerable<PredictiveItemRadioPodcast> radioItems;

        private IEnumerable<PredictiveItemRadioPodcast> podcastItems;

        private IEnumerable<PredictiveItemTunemoji> tunemojiItems;



        /// <summary>
        /// Each list has its own key, so radio and podcast items share a type but never overwrite
        /// each other; renaming a key leaves data saved under the old key unread.
        /// </summary>
        private const string CategoriesCacheKey = "categories_data_key";
        private const string MusicCacheKey = "music_data_key";
        private const string RadioCacheKey = "radio_data_key";
        private const string PodCastCacheKey = "podcast_data_key";
        private const string TunemojiCacheKey = "tunemoji_data_key";

        /// <summary>
        /// Only sets the starting state; nothing is read from the store until Initialize.
        /// </summary>
        public void SetUp(ISettings appSettings)
        {
            cache = appSettings;

            categories = new List<Category>();
            musicItems = new List<PredictiveItemMusic>();
            radioItems = new List<PredictiveItemRadioPodcast>();
            podcastItems = new List<PredictiveItemRadioPodcast>();
            tunemojiItems = new List<PredictiveItemTunemoji>();
        }

        public void Initialize()
        {
            // A missing key and a key blanked by ResetData both come back as an empty string, so
            // in either case the empty list from SetUp stays in place.
            var serializedCategories = cache.GetValueOrDefault(CategoriesCacheKey, string.Empty);
            if (!string.IsNullOrWhiteSpace(serializedCategories))
            {
                // The stored text "null" is not blank, so it deserializes to null and the getter
                // then returns null instead of an empty list.
                categories =
                    JsonConvert.DeserializeObject<IEnumerable<Category>>(serializedCategories);
            }
            var serializedMusicPredictive = cache.GetValueOrDefault(MusicCacheKey, string.Empty);
            if (!string.IsNullOrWhiteSpace(serializedMusicPredictive))
            {
                musicItems =
                    JsonConvert.DeserializeObject<IEnumerable<PredictiveItemMusic>>(serializedMusicPredictive);
            }
            var serializedRadioPredictive = cache.GetValueOrDefault(RadioCacheKey, string.Empty);
            if (!string.IsNullOrWhiteSpace(serializedRadioPredictive))
            {
                radioItems =
                    JsonConvert.DeserializeObject<IEnumerable<PredictiveItemRadioPodcast>>(serializedRadioPredictive);
            }
            var serializedPodcastPredictive = cache.GetValueOrDefault(PodCastCacheKey, string.Empty);
            if (!string.IsNullOrWhiteSpace(serializedPodcastPredictive))
            {
                podcastItems =
                    JsonConvert.DeserializeObject<IEnumerable<PredictiveItemRadioPodcast>>(serializedPodcastPredictive);
            }
            var serializedTunemojiPredictive = cache.GetValueOrDefault(TunemojiCacheKey, string.Empty);
            if (!string.IsNullOrWhiteSpace(serializedTunemojiPredictive))
            {
                tunemojiItems =
                    JsonConvert.DeserializeObject<IEnumerable<PredictiveItemTunemoji>>(serializedTunemojiPredictive);
            }
        }

        /// <summary>
        /// The getters return the field itself, so callers share the instance until the next Upload
        /// or ResetData replaces it.
        /// </summary>
        public IEnumerable<Category> GetCategories()
        {
            return categories;
        }

        public IEnumerable<PredictiveItemMusic> GetMusicItems()
        {
            return musicItems;
        }

        public IEnumerable<PredictiveItemRadioPodcast> GetRadioItems()
        {
            return radioItems;
        }

        public IEnumerable<PredictiveItemRadioPodcast> GetPodcastItems()
        {
            return podcastItems;
        }

        public IEnumerable<PredictiveItemTunemoji> GetTunemojiItems()
        {
             return tunemojiItems;
        }

        /// <summary>
        /// Round-tripping through JSON leaves the in-memory list as a new object graph built from
        /// exactly what was stored, so later changes to the caller's list or items reach neither
        /// memory nor store. Passing null stores "null", and the field becomes null.
        /// </summary>
        public void Upload(IEnumerable<Category> categories)
        {
            var serializedCategories = JsonConvert.SerializeObject(categories);
            cache.AddOrUpdateValue(CategoriesCacheKey, serializedCategories);

            this.categories = JsonConvert.DeserializeObject<IEnumerable<Category>>(serializedCategories);
        }

        /// <summary>
        /// Same serialize, store, re-read sequence as Upload, under the music key.
        /// </summary>
        public void UploadMusic(IEnumerable<PredictiveItemMusic> musicItems)
        {
            var serializedMusicItems = JsonConvert.SerializeObject(musicItems);
            cache.AddOrUpdateValue(MusicCacheKey, serializedMusicItems);

            this.musicItems = JsonConvert.DeserializeObject<IEnumerable<PredictiveItemMusic>>(serializedMusicItems);
        }

        /// <summary>
        /// Same sequence under the radio key; it is kept apart from podcast data although both use
        /// PredictiveItemRadioPodcast.
        /// </summary>
        public void UploadRadio(IEnumerable<PredictiveItemRadioPodcast> radioItems)
        {
            var serializedRadioItems = JsonConvert.SerializeObject(radioItems);
            cache.AddOrUpdateValue(RadioCacheKey, serializedRadioItems);

            this.radioItems = JsonConvert.DeserializeObject<IEnumerable<PredictiveItemRadioPodcast>>(serializedRadioItems);
        }

        /// <summary>
        /// Same sequence under the podcast key.
        /// </summary>
        public void UploadPodcast(IEnumerable<PredictiveItemRadioPodcast> podcastItems)
        {
            var serializedPodCastItems = JsonConvert.SerializeObject(podcastItems);
            cache.AddOrUpdateValue(PodCastCacheKey, serializedPodCastItems);

            this.podcastItems = JsonConvert.DeserializeObject<IEnumerable<PredictiveItemRadioPodcast>>(serializedPodCastItems);
        }

        /// <summary>
        /// Same sequence under the tunemoji key.
        /// </summary>
        public void UploadTunemoji(IEnumerable<PredictiveItemTunemoji> tunemojiItems)
        {
            var serializedTunemojipodcastItems = JsonConvert.SerializeObject(tunemojiItems);
            cache.AddOrUpdateValue(TunemojiCacheKey, serializedTunemojipodcastItems);

            this.tunemojiItems = JsonConvert.DeserializeObject<IEnumerable<PredictiveItemTunemoji>>(serializedTunemojipodcastItems);
        }


        /// <summary>
        /// Keys are overwritten with an empty string rather than removed; Initialize treats that
        /// exactly like a missing key.
        /// </summary>
        public void ResetData()
        {
            categories = new List<Category>();
            cache.AddOrUpdateValue(CategoriesCacheKey, string.Empty);

            musicItems = new List<PredictiveItemMusic>();
            cache.AddOrUpdateValue(MusicCacheKey, string.Empty);

            radioItems = new List<PredictiveItemRadioPodcast>();
            cache.AddOrUpdateValue(RadioCacheKey, string.Empty);

            podcastItems = new List<PredictiveItemRadioPodcast>();
            cache.AddOrUpdateValue(PodCastCacheKey, string.Empty);

            tunemojiItems = new List<PredictiveItemTunemoji>();
            cache.AddOrUpdateValue(TunemojiCacheKey, string.Empty);

        }
    }
}
