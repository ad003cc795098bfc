/*
 * Fetches the category list from the server and keeps it both in memory and in the cache.
 * Categories stays null until a Load call gets a non-null response. A null response leaves any
 * earlier list and cache entry untouched.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Bellalix.Models.Server.Channels;
using Bellalix.ServerConnection.Managers;

namespace Mivalor.Logic.DataLogic.SearchLogic
{
    public class CategoriesManager : ICategoriesManager
    {
        private readonly IConnectionChannelsManager channelsManager;
        private readonly ICacheLogicManager cacheLogicManager;
        private IEnumerable<Category> categories;

        public CategoriesManager(ICacheLogicManager cacheLogicManager, IConnectionChannelsManager channelsManager)
        {
            this.cacheLogicManager = cacheLogicManager;
            this.channelsManager = channelsManager;
        }

        public async Task Load()
        {
            var categoriesData = await channelsManager.GetCategories();
            if (categoriesData != null)
            {
                categories = categoriesData.categories;
                cacheLogicManager.Upload(categories);
            }
        }

        /// <summary>
        /// While this is null, SearchManager.PredictiveCategory returns null.
        /// </summary>
        public IEnumerable<Category> Categories => categories;
    }
}
