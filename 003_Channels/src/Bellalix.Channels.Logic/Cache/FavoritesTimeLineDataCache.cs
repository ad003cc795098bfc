/*
 * Holds the favorites timeline as a list of PostModel items, mirrored as JSON in the settings
 * store under one key. SetUp must supply the store before Initialize, ResetData or SetData use it.
 * FavoritesChannelsTimeLine returns the list instance held in memory.
 */
namespace Bellalix.Channels.Logic.Cache
{
	using System.Collections.Generic;

	using  Newtonsoft.Json;

	using Plugin.Settings.Abstractions;
	using Bellalix.Models.Channels.Social.SocialModel;

	public class FavoritesTimeLineDataCache : IFavoritesTimeLineDataCache, ICacheManager
	{
		readonly JsonSerializerSettings settings = new JsonSerializerSettings {
			TypeNameHandling = TypeNameHandling.All,
			ReferenceLoopHandling = ReferenceLoopHandling.Ignore
		};
		private ISettings cache;

		private IList<PostModel> favoritesChannelsTimeLine;

		private const string FavoritesTimelineKey = "favorites_timeline_key";

		public IList<PostModel> FavoritesChannelsTimeLine
		{
			get
			{
				return this.favoritesChannelsTimeLine;
			}
		}

		public void Initialize()
		{
			var jsonChannelTimeLine = this.cache.GetValueOrDefault(FavoritesTimelineKey, string.Empty);
			if (!string.IsNullOrWhiteSpace(jsonChannelTimeLine))
			{
				// If deserialization throws, the exception is swallowed and the field keeps its
				// previous value, which is null on a first load.
				try {
					this.favoritesChannelsTimeLine = JsonConvert.DeserializeObject<List<PostModel>> (jsonChannelTimeLine);
				}
				catch(System.Exception){
				}
			}
			else
			{
				this.favoritesChannelsTimeLine = new List<PostModel>();
			}
		}

		public void ResetData()
		{
			this.cache.AddOrUpdateValue(FavoritesTimelineKey, string.Empty);
			this.favoritesChannelsTimeLine = new List<PostModel>();
		}

		public void SetData(IList<PostModel> favoritesChannelsTimeLine)
		{
			this.favoritesChannelsTimeLine = favoritesChannelsTimeLine;

			// The in-memory list is replaced before serializing, so a serialization failure still
			// leaves the new list readable while the store stays unchanged.
			try{
				var json = JsonConvert.SerializeObject(favoritesChannelsTimeLine);
				this.cache.AddOrUpdateValue(FavoritesTimelineKey, json);
			}
			catch(System.Exception){
			}
		}

		public void SetUp(ISettings appSettings)
		{
			this.cache = appSettings;
		}
	}
}
