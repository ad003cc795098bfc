/*
 * Merges posts that look like the same message published on several networks into one combined
 * MultinetworkAsset, then returns the combined items among the ungrouped ones, sorted newest
 * first. ProcessMultinetwork compares every allowed asset with every other one and fills three
 * dictionaries that the later steps read, so it has to run first. Each run clears those
 * dictionaries, so they only hold the latest call's state. Two assets pair up when both have at
 * most one image, their times differ by under three hours, and their text is equal or shares a
 * hashtag.
 */
using Bellalix.Models.Channels;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace Mivalor.Logic.Factories
{
    public class MultinetworkCreator : IMultinetworkCreator
    {
        /// <summary>
        /// Every asset already placed in a group, leader or member, keyed by id. Being in here
        /// keeps an asset out of further pairing.
        /// </summary>
        private readonly IDictionary<string, AssetBase> multinetworkAssets;
        /// <summary>
        /// Group members keyed by the leader's id, with the leader first in each list.
        /// </summary>
        private readonly IDictionary<string, IList<AssetBase>> multinetworkAssetsList;
        /// <summary>
        /// Hashtags of an asset's content keyed by that asset's id, filled lazily when hashtags are
        /// compared.
        /// </summary>
        private readonly IDictionary<string, IList<string>> hashtagsPerAsset;
        private const int intervalOfHours = 3;

        public MultinetworkCreator()
        {
            multinetworkAssets = new Dictionary<string, AssetBase>();
            multinetworkAssetsList = new Dictionary<string, IList<AssetBase>>();
            hashtagsPerAsset = new Dictionary<string, IList<string>>();
        }

        public void Create(Channel channel)
        {
            ProcessMultinetwork(channel.Assets);
            var temporalList = UpdateMultinetworkAssets(channel.Assets, channel);
            OrderAssets(temporalList, channel);
        }

        /// <summary>
        /// Returns a new sorted list, but the input assets are still changed: null ids are set to
        /// the content and grouped assets get the channel id on their user.
        /// </summary>
        public IEnumerable<AssetBase> Create(IEnumerable<AssetBase> assets, Channel channel)
        {
            ProcessMultinetwork(assets);
            var temporalList = UpdateMultinetworkAssets(assets, channel);
            return temporalList.OrderByDescending(a => a.Time).ToList();
        }

        #region private

        private void ProcessMultinetwork(IEnumerable<AssetBase> channelAssets)
        {
            multinetworkAssets.Clear();
            multinetworkAssetsList.Clear();
            hashtagsPerAsset.Clear();
            foreach (var asset in channelAssets)
            {
                if (IsAllowedAsset(asset))
                {
                    foreach (var compareAsset in channelAssets)
                    {
                        // An asset without an id takes its content as id so it can be compared and
                        // used as a dictionary key.
                        if (compareAsset.Id == null)
                        {
                            compareAsset.Id = compareAsset.Content;
                        }
                        if (asset.Id != compareAsset.Id && !multinetworkAssets.ContainsKey(compareAsset.Id) && IsAllowedAsset(compareAsset))
                        {
                            CheckText(asset, compareAsset);
                        }
                    }
                }
            }
        }

        private void CheckText(AssetBase currentAsset, AssetBase asset)
        {
            if (currentAsset.Images.Count() > 1 || asset.Images.Count() > 1)
            {
                //Multinetwork for Multipost not suported
                return;
            }
            // The gap is taken as an absolute value and must be strictly below three hours. For
            // example, 10:00 and 12:59 pair, while 10:00 and 13:00 do not.
            if (Math.Abs((currentAsset.Time - asset.Time).TotalHours) < intervalOfHours && CheckTextOrHashTag(currentAsset, asset))
            {
                // If the outer asset already leads a group, the partner joins it. If the outer
                // asset is ungrouped, it leads a new group holding itself and the partner. If it
                // is only a member of another group, nothing is added.
                if (multinetworkAssets.ContainsKey(currentAsset.Id) && multinetworkAssetsList.ContainsKey(currentAsset.Id))
                {
                    multinetworkAssetsList[currentAsset.Id].Add(asset);
                }
                else if (!multinetworkAssets.ContainsKey(currentAsset.Id))
                {
                    multinetworkAssets.Add(currentAsset.Id, currentAsset);
                    IList<AssetBase> assetList = new List<AssetBase> { currentAsset };
                    multinetworkAssetsList.Add(currentAsset.Id, assetList);
                    multinetworkAssetsList[currentAsset.Id].Add(asset);
                }
                else
                {
                    return;
                }
                // Marking the partner as grouped makes the check before CheckText skip it for
                // every later outer asset.
                multinetworkAssets.Add(asset.Id, asset);
            }
        }

        /// <summary>
        /// Blank content never matches. Otherwise, equal text matches, or any hashtag of the second
        /// asset that appears among the cached hashtags of the first. For example, "#sale today"
        /// and "new #sale" match through "#sale". The comparison is case-sensitive.
        /// </summary>
        private bool CheckTextOrHashTag(AssetBase currentAsset, AssetBase asset)
        {
            if (string.IsNullOrWhiteSpace(currentAsset.Content) || string.IsNullOrWhiteSpace(asset.Content))
            {
                return false;
            }
            if (currentAsset.Content == asset.Content)
            {
                return true;
            }

            if (!hashtagsPerAsset.ContainsKey(currentAsset.Id))
            {
                hashtagsPerAsset.Add(currentAsset.Id, FindHashtags(currentAsset.Content));
            }
            if (!hashtagsPerAsset[currentAsset.Id].Any())
            {
                return false;
            }
            foreach (var hashtag in FindHashtags(asset.Content))
            {
                if (hashtagsPerAsset[currentAsset.Id].Contains(hashtag))
                {
                    return true;
                }
            }
            return false;
        }

        private IList<string> FindHashtags(string text)
        {
            // The pattern takes a # followed by any number of word characters, so a lone # is also
            // returned.
            var hashtags = Regex.Matches(text, @"(#\w*)");
            IList<string> result = new List<string>();
            foreach (var hashtag in hashtags)
            {
                result.Add(hashtag.ToString());
            }

            return result;
        }

        private IEnumerable<AssetBase> UpdateMultinetworkAssets(IEnumerable<AssetBase> channelAssets, Channel channel)
        {
            // Ungrouped assets keep their input order and the combined assets follow them; callers
            // sort afterwards.
            IList<AssetBase> temporalList = new List<AssetBase>();
            foreach (var asset in channelAssets)
            {
                if (!multinetworkAssets.ContainsKey(asset.Id))
                {
                    temporalList.Add(asset);
                }
            }
            foreach (AssetBase multinetworkAsset in GetMultinetworkAssets(channel))
            {
                temporalList.Add(multinetworkAsset);
            }
            return temporalList;
        }

        /// <summary>
        /// Each group becomes one combined asset that keeps the leader's id, uses the earliest Time
        /// and StartTime of its members, and shows the channel as its user. Likes, shares and
        /// comments are summed, so members with 3 and 5 likes give 8.
        /// </summary>
        private IEnumerable<AssetBase> GetMultinetworkAssets(Channel channel)
        {
            IList<AssetBase> multinetworkList = new List<AssetBase>();
            foreach (var key in multinetworkAssetsList.Keys)
            {
                var multintworkAsset = new MultinetworkAsset
                                           {
                                               Id = multinetworkAssetsList[key].First().Id,
                                               MultinetworkType = MultinetworkType.SocialNetworkPost,
                                               Time = multinetworkAssetsList[key].Min(a => a.Time),
                                               StartTime = multinetworkAssetsList[key].Min(a => a.StartTime),
                                               User = new Bellalix.Models.Channels.User
                                               {
                                                   MainChannelId = channel.Id,
                                                   Image = channel.ImageUrl,
                                                   Name = channel.Name
                                               }
                                           };
                if (hashtagsPerAsset.ContainsKey(key))
                {
                    multintworkAsset.Content = string.Join(" ", hashtagsPerAsset[key].ToArray());
                }
                // The leader's hashtags may not be cached if it matched on equal text, and the
                // list is empty when it has none. Joining an empty list gives an empty string, so
                // in both cases the leader's own content is used.
                if (string.IsNullOrWhiteSpace(multintworkAsset.Content))
                {
                    multintworkAsset.Content = multinetworkAssetsList[key].First().Content;
                }
                multintworkAsset.Title = multintworkAsset.Content;
                foreach (var asset in multinetworkAssetsList[key])
                {
                    multintworkAsset.Assets.Add(asset);
                    multintworkAsset.LikesNumber += asset.LikesNumber;
                    multintworkAsset.SharesNumber += asset.SharesNumber;
                    multintworkAsset.CommentsNumber += asset.CommentsNumber;
                    asset.User.MainChannelId = multintworkAsset.User.MainChannelId;
                }

                multinetworkList.Add(multintworkAsset);
            }
            return multinetworkList;
        }

        private void OrderAssets(IEnumerable<AssetBase> temporalList, Channel channel)
        {
            // The sort is lazy, but its source is the separate temporary list, so clearing
            // channel.Assets before enumerating loses nothing.
            var orderedAssets = temporalList.OrderByDescending(a => a.Time);
            channel.Assets.Clear();
            foreach (var asset in orderedAssets)
            {
                channel.Assets.Add(asset);
            }
        }

        private bool IsAllowedAsset(AssetBase asset)
        {
            // RSS assets, text-only assets and already combined assets never take part in
            // grouping. The type tests compare exact runtime types, so derived types pass.
            if (asset.GetType() == typeof(RssAsset) || asset.MediaType == MediaType.Text || asset.GetType() == typeof(MultinetworkAsset))
            {
                return false;
            }
            return true;
        }
        #endregion
    }
}
