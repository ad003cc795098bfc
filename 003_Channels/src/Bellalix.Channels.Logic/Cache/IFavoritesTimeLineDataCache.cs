/*
 * Cache contract for the favorites channels timeline, a list of PostModel posts exposed as a
 * property and supplied as a whole through SetData.
 */
using System.Collections.Generic;
using Bellalix.Models.Channels;
using Bellalix.Models.Channels.Social.SocialModel;

namespace Bellalix.Channels.Logic.Cache
{
    public interface IFavoritesTimeLineDataCache : ICacheManager
    {
        IList<PostModel> FavoritesChannelsTimeLine { get; }

        void SetData(IList<PostModel> favoritesChannelsTimeLine);
    }
}
