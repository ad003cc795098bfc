/*
 * Adds a "top posts" entry to a channel holding at least six assets, collecting up to five of its
 * most-liked single-image posts into a MultinetworkAsset with localized content. An earlier
 * top-post entry is removed first. The new entry is placed first, or second when the first asset
 * is audio, RSS, split or radio.
 */
using Bellalix.Models.Channels;
using Bellalix.Utils.Tools;
using System.Linq;

namespace Mivalor.Logic.Factories
{
    public class TopPostCreator : ITopPostCreator
    {
        private readonly ILocalize localizeService;

        public TopPostCreator(ILocalize localizeService)
        {
            this.localizeService = localizeService;
        }

        public void Create(Channel channel)
        {
            if (channel.Assets.Count() < 6)
            {
                return;
            }
            var temporalMultinetworkList = channel.Assets.Where(a => a.Type == AssetType.Multinetwork);
            if (temporalMultinetworkList != null)
            {
                // Assets typed Multinetwork are cast to MultinetworkAsset, and only the first
                // top-post entry found is removed.
                if (temporalMultinetworkList.Any(a => ((MultinetworkAsset)a).MultinetworkType == MultinetworkType.TopPost))
                {
                    channel.Assets.Remove(temporalMultinetworkList.First(a => ((MultinetworkAsset)a).MultinetworkType == MultinetworkType.TopPost));
                }
            }
            // Assets are sorted by likes before filtering, so the most-liked remaining posts are
            // the ones taken. ToList fixes the selection before the channel list changes. The
            // six-asset check ran before the removal, so only five assets may remain here.
            var topList = channel.Assets.OrderByDescending(a => a.LikesNumber).Where(a => a.Type != AssetType.Multinetwork && a.Type != AssetType.Audio && a.Type != AssetType.Video && a.Images.Count < 2).Take(5).ToList();
            var multinetworkTop = new MultinetworkAsset { MultinetworkType = MultinetworkType.TopPost };

            foreach (var assetBase in topList)
            {
                // These are the channel's own asset objects, so their user fields change in the
                // channel list too.
                assetBase.User.MainChannelId = channel.Id;
                assetBase.User.Name = channel.Name;
                multinetworkTop.Assets.Add(assetBase);
            }
            multinetworkTop.Content = string.Format("{0} {1}", localizeService.GetString("TopPosts"), localizeService.GetString("ByMivalor"));
            if (topList.Any())
            {
                // The times come from the most-liked post, not the newest one.
                multinetworkTop.StartTime = topList.ElementAt(0).StartTime;
                multinetworkTop.Time = topList.ElementAt(0).Time;
            }
            multinetworkTop.Id = string.Empty;
            if (channel.Assets.Any())
            {
                if (channel.Assets.ElementAt(0).Type == AssetType.Audio ||
                    channel.Assets.ElementAt(0).Type == AssetType.Rss || channel.Assets.ElementAt(0).Type == AssetType.Split || channel.Assets.ElementAt(0).Type == AssetType.RadioType)
                {
                    channel.Assets.Insert(1, multinetworkTop);
                    return;
                }
            }

            //primera posición
            channel.Assets.Insert(0, multinetworkTop);
        }
    }
}
