/*
 * Keeps a dictionary of tunemoji lists keyed by string, saved as JSON under one settings key.
 * SetUp must supply the store first; DictionaryTuneMojis stays null until Initialize, SetData or
 * ResetData runs.
 */
using System.Collections.Generic;
using Bellalix.Models.Channels;
using Bellalix.Models.Server.TuneMojis;
using Newtonsoft.Json;
using Plugin.Settings.Abstractions;

namespace Bellalix.Channels.Logic.Cache
{
    public class TuneMojisDataCache : ITuneMojisDataCache, ICacheManager
    {
        private IDictionary<string, IList<TuneMoji>> dictionaryTuneMojis;

        private ISettings cache;

        public TuneMojisDataCache()
        {
        }

        /// <summary>
        /// Returns the live dictionary, so changes made by callers show in memory but are not
        /// saved.
        /// </summary>
        public IDictionary<string, IList<TuneMoji>> DictionaryTuneMojis
        {
            get
            {
                return this.dictionaryTuneMojis;
            }

        }

        public void Initialize()
        {
            var serializedTuneMojis = cache.GetValueOrDefault(TuneMojisKey, string.Empty);

            // A blank value covers both a missing key and ResetData's empty string.
            if (!string.IsNullOrWhiteSpace(serializedTuneMojis))
            {
                dictionaryTuneMojis = JsonConvert.DeserializeObject<IDictionary<string, IList<TuneMoji>>>(serializedTuneMojis);
            }
            else
            {
                this.dictionaryTuneMojis = new Dictionary<string, IList<TuneMoji>>();
            }
        }

        /// <summary>
        /// Keeps the caller's own dictionary rather than a copy, so later changes to it appear in
        /// memory but reach the store only on the next SetData.
        /// </summary>
        public void SetData(IDictionary<string, IList<TuneMoji>> dictionaryTuneMojisToSave)
        {
            this.dictionaryTuneMojis = dictionaryTuneMojisToSave;

            string serializedTuneMojis = JsonConvert.SerializeObject(dictionaryTuneMojisToSave);
            cache.AddOrUpdateValue(TuneMojisKey, serializedTuneMojis);

        }

        public void ResetData()
        {
            this.cache.AddOrUpdateValue(TuneMojisKey, string.Empty);
            this.dictionaryTuneMojis = new Dictionary<string, IList<TuneMoji>>();
        }

        public void SetUp(ISettings appSettings)
        {
            this.cache = appSettings;
        }



        private const string TuneMojisKey = "tunemojis_key";

    }
}
