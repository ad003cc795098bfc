/*
 * Drives paged loading of a channel's social-media posts. The public methods start background
 * requests on the injected channel data manager, and every result comes back through the
 * OnDataRetrieved callback wired in the constructor. That callback turns raw data into assets
 * through the factory and refreshes per-network follower counts. It then picks a path from the
 * loadingOldPosts and loadingNewPosts flags set by whichever request started it. Create must run
 * first, because it stores the channel and network flags that later requests and the follower
 * update reuse.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Bellalix.Models.Channels;
using Bellalix.Models.Server.Channels;
using System.Threading.Tasks;
using System.Threading;
using Ninject;
using Bellalix.Channels.Logic.ChannelLogic.Factories;
using Bellalix.ServerConnection;
using Plugin.Settings;
using Bellalix.Utils;
using Bellalix.Utils.Tools;
using XLabs.Ioc;
using Bellalix.Channels.Logic.Helpers;
using IDataComparer = Bellalix.Channels.Logic.Helpers.IDataComparer;

namespace Bellalix.Channels.Logic.ChannelLogic.Managers
{
	public class ChannelManager : IChannelManager
	{
		private EventHandler<IEnumerable<AssetBase>> onDataRetreived;

		private EventHandler<IEnumerable<AssetBase>> onOldDataRetreived;

		private EventHandler<IEnumerable<AssetBase>> onNewDataRetreived;

		private EventHandler<Channel> onNumberFollowersUpdated;

		private readonly IChannelDataManager channelDataManager;

		private readonly ISocialAssetsFactory socialAssetsFactory;

		private readonly INetworkChecker networkChecker;

		private readonly IDataComparer dataComparer;

		/// <summary>
		/// Page size: every request asks for this many items, and ProcessOldAssets keeps at most
		/// this many of a response.
		/// </summary>
		private const int minimumDataToLoad = 20;

		/// <summary>
		/// These four flags are set only by Create and reused by GetPreviousAssets and GetNewPost,
		/// so those calls send false until Create has run.
		/// </summary>
		private bool interactWithFacebook;

		private bool interactWithTwitter;

		private bool interactWithInstagram;

		private bool interactWithYoutube;

		private bool dataLoadedFromCache;

		/// <summary>
		/// Set by GetNewPost or GetPreviousAssets before the request starts and cleared by
		/// OnDataRetreived, which uses them to tell which kind of request a response answers; when
		/// both are set, the old-posts branch is tested first.
		/// </summary>
		private bool loadingNewPosts;

		private bool loadingOldPosts;

		private Channel channel;

		public ChannelManager(IChannelDataManager channelDataManager,
							  ISocialAssetsFactory socialAssetsFactory,
							  INetworkChecker networkChecker,
							  IDataComparer dataComparer)
		{
			this.channelDataManager = channelDataManager;
			this.socialAssetsFactory = socialAssetsFactory;
			this.networkChecker = networkChecker;
			this.dataComparer = dataComparer;

			// Every response from GetData, whichever method started it, arrives in OnDataRetreived
			// through this subscription.
			this.channelDataManager.OnDataRetrieved += this.OnDataRetreived;
		}

		public void Create(Channel channel, 
						   bool interactWithFacebook, 
						   bool interactWithTwitter, 
						   bool interactWithInstagram, 
						   bool interactWithYoutube,
						   CancellationToken cancellationToken)
		{
			this.interactWithFacebook = interactWithFacebook;
			this.interactWithTwitter = interactWithTwitter;
			this.interactWithInstagram = interactWithInstagram;
			this.interactWithYoutube = interactWithYoutube;
			this.channel = channel;

			this.dataLoadedFromCache = false;

			// In offline mode no request starts, so no event follows Create.
			if (!this.networkChecker.IsOfflineMode())
			{
				Task.Run(() => channelDataManager.GetData(channel, interactWithFacebook, interactWithTwitter, interactWithInstagram, interactWithYoutube, DateTime.UtcNow, null, minimumDataToLoad, cancellationToken), cancellationToken);
			}
		}

		public void GetPreviousAssets(Channel channel, CancellationToken cancellationToken)
		{
			this.dataLoadedFromCache = false;
			this.loadingOldPosts = true;

			var publicationDate = DateTime.UtcNow;
			if (channel.Assets.Any())
			{
				// One second before the last asset's time, e.g. 10:00:00 becomes 09:59:59;
				// SpecifyKind then relabels the value as UTC without converting it.
				publicationDate = channel.Assets.Last().Time.AddSeconds(-1);
				publicationDate = DateTime.SpecifyKind(publicationDate, DateTimeKind.Utc);
			}

			// The cutoff is passed as both date arguments here, whereas Create and GetNewPost pass
			// null as the second.
			Task.Run(() => channelDataManager.GetData(channel, interactWithFacebook, interactWithTwitter, interactWithInstagram, interactWithYoutube, publicationDate, publicationDate, minimumDataToLoad, cancellationToken), cancellationToken);
		}

		public void GetNewPost(Channel channel, CancellationToken cancellationToken)
		{
			this.dataLoadedFromCache = false;
			this.loadingNewPosts = true;

			// Same request as Create, fetching back from now; the handler then keeps only items
			// newer than those already held.
			Task.Run(() => channelDataManager.GetData(channel, interactWithFacebook, interactWithTwitter, interactWithInstagram, interactWithYoutube, DateTime.UtcNow, null, minimumDataToLoad, cancellationToken), cancellationToken);
		}

		private void OnDataRetreived(object sender, RawSocialData rawSocialData)
		{
			var receivedAssets = this.socialAssetsFactory.Create(rawSocialData);

			// Uses the channel stored by Create, not the channel passed to the request methods.
			this.SetNumberFollowersOnSocialMedia(receivedAssets, this.channel);

			if (receivedAssets.Any() && rawSocialData.OldAssets.Any() && !dataLoadedFromCache && loadingOldPosts)
			{
                this.loadingOldPosts = false;

                var newReceivedAssets = this.ProcessOldAssets(receivedAssets);

                // Add new assets to the current assets
				((List<AssetBase>)rawSocialData.OldAssets).AddRange(newReceivedAssets);

                // Cancellation only suppresses the event; the assets have already been appended.
                if (!rawSocialData.CancellationToken.IsCancellationRequested)
                {
                    this.onOldDataRetreived(this, newReceivedAssets);
                }
			}
			else if (receivedAssets.Any() && rawSocialData.OldAssets.Any() && loadingNewPosts)
			{
                this.loadingNewPosts = false;

				// ProcessNewAssets also inserts the accepted assets at the front of OldAssets.
				var newReceivedAssets = this.ProcessNewAssets(rawSocialData.OldAssets, receivedAssets);

                if (!rawSocialData.CancellationToken.IsCancellationRequested)
                {
                    this.onNewDataRetreived(this, newReceivedAssets);
                }
			}
			else if (receivedAssets.Any())
			{
                // Reached for a load with no matching flag, or when OldAssets is empty; a set
                // loading flag stays set on this path, and the page is raised only if the comparer
                // finds new data.
                var newReceivedAssets = this.ProcessOldAssets(receivedAssets);

                Task.Run(() => this.CheckIfThereIsNewContent(rawSocialData.OldAssets, newReceivedAssets), rawSocialData.CancellationToken);
			}
			else
			{
                // An empty response to an older-page request still raises OnOldDataRetreived with
                // the empty list and clears the flag.
                if (loadingOldPosts)
                {
                    loadingOldPosts = false;

                    if (!rawSocialData.CancellationToken.IsCancellationRequested)
                    {
                        this.onOldDataRetreived(this, receivedAssets);
                    }
                }
                else
                {
                    this.onDataRetreived(this, new List<AssetBase>());
                }
			}
		}

		private IEnumerable<AssetBase> ProcessOldAssets(IList<AssetBase> assets)
		{
			// Keeps at most the last 20 items: 25 assets gives 5 to skip, 12 assets gives -7,
			// clamped to 0.
			int numberOfAssetsToSkip = assets.Count - minimumDataToLoad;
			if (numberOfAssetsToSkip < 0)
			{
				numberOfAssetsToSkip = 0;
			}

			// Skip keeps the final items, e.g. items 5 to 24 of 25, then Reverse flips their
			// order.
			var orderAssets = assets.Skip(numberOfAssetsToSkip).Reverse().ToArray();
			IList<AssetBase> newReceivedAssets = new List<AssetBase>();

			foreach (var asset in orderAssets)
			{   
				newReceivedAssets.Add(asset);
			}

			return newReceivedAssets;
		}

		private void SetNumberFollowersOnSocialMedia(IEnumerable<AssetBase> assets, Channel channel)
		{
			foreach (var socialNetwork in channel.SocialNetworks)
			{
				// Network types outside the four handled here get an empty string; handled types
				// get null when the channel has several networks of that type or no matching asset
				// exists.
				string numberFollowers = string.Empty;
				if (socialNetwork.Type == SocialNetworkTypes.Facebook)
				{
					// If there is only one count the number of followers in that social network
                    if (channel.SocialNetworks.Count(d => d.Type == SocialNetworkTypes.Facebook) == 1)
                    {
                        // The exact GetType comparison means subclasses of FacebookAsset are not
                        // matched.
                        numberFollowers = assets.Where(d => d.GetType() == typeof(FacebookAsset)).FirstOrDefault()?.NumberFollowers;
                    }
					else
                    {
                        numberFollowers = null;
                    }
				}
				else if (socialNetwork.Type == SocialNetworkTypes.Twitter)
				{
					if (channel.SocialNetworks.Count(d => d.Type == SocialNetworkTypes.Twitter) == 1)
                    {
                        numberFollowers = assets.Where(d => d.GetType() == typeof(TwitterAsset)).FirstOrDefault()?.NumberFollowers;
                    }
					else
                    {
                        numberFollowers = null;
                    }
				}
				else if (socialNetwork.Type == SocialNetworkTypes.Instagram)
				{
					if (channel.SocialNetworks.Count(d => d.Type == SocialNetworkTypes.Instagram) == 1)
                    {
                        numberFollowers = assets.Where(d => d.GetType() == typeof(InstagramAsset)).FirstOrDefault()?.NumberFollowers;
                    }
					else
                    {
                        numberFollowers = null;
                    }
				}
				else if (socialNetwork.Type == SocialNetworkTypes.Youtube)
				{
					if (channel.SocialNetworks.Count(d => d.Type == SocialNetworkTypes.Youtube) == 1)
                    {
                        // For YouTube only VideoAsset items whose VideoType is YotubeVideo count.
                        numberFollowers = assets.Where(d => d.GetType() == typeof(VideoAsset) && ((VideoAsset)d).VideoType == VideoTypes.YotubeVideo).FirstOrDefault()?.NumberFollowers;
                    }
					else
                    {
                        numberFollowers = null;
                    }
				}
				socialNetwork.Followers = numberFollowers;
			}

            // Raised after every response, whether or not any count changed.
            this.onNumberFollowersUpdated?.Invoke(this, channel);
		}

		private bool CheckIfChildAreTheSame(Channel channel, AssetBase asset)
		{
			// First throws InvalidOperationException if the channel holds no asset with this Id.
			// The method returns true only when both multinetwork assets have the same child count
			// and every child Id of the channel's copy appears in the given asset.
			var multinetworkAssetsNew = channel.Assets.First(a => a.Id == asset.Id) as MultinetworkAsset;

			if (((MultinetworkAsset)asset).Assets.Count() == multinetworkAssetsNew.Assets.Count())
			{
				var oldAsset = (MultinetworkAsset)asset;
				return multinetworkAssetsNew.Assets.All(a => oldAsset.Assets.Any(o => a.Id == o.Id));
			}
			return false;
		}

		private IEnumerable<AssetBase> ProcessNewAssets(IList<AssetBase> oldAssets, IList<AssetBase> assets)
		{
			// Max throws on an empty list; the caller checks OldAssets.Any() first.
			var mostRecentTime = oldAssets.Max(a => a.Time);
			var newReceivedAssets = assets.Where(a => a.Time > mostRecentTime);

			IList<AssetBase> validNewReceivedAssets = new List<AssetBase>();
			foreach (var asset in newReceivedAssets)
			{
				// Non-infinite assets pass on time alone; infinite ones also need an Id not
				// already in oldAssets, which includes assets inserted earlier in this loop.
				if (!asset.IsInfinite || (asset.IsInfinite && !oldAssets.Any(a => a.Id == asset.Id)))
				{
					validNewReceivedAssets.Add(asset);
					// Each insert goes to index 0, so accepted items end up in reverse of received
					// order: received [a at 10:01, b at 10:02] gives [b, a, ...old].
					oldAssets.Insert(0, asset);
				}
			}

			return validNewReceivedAssets;
		}

		private void CheckIfThereIsNewContent(IEnumerable<AssetBase> olddAssets, IEnumerable<AssetBase> newReceivedAssets)
		{
            var hasNewData = this.dataComparer.CheckForNewData(olddAssets, newReceivedAssets);

			if (hasNewData)
            {
                this.onDataRetreived(this, newReceivedAssets);
            }
            else
            {
                // Resolved on each call from the XLabs container rather than injected.
                Resolver.Resolve<IConsoleWriter>().Write("No new assets");
            }
		}

		#region IChannelManager implementation

		/// <summary>
		/// The explicit interface events forward to the private delegates that the handler invokes.
		/// </summary>
		event EventHandler<IEnumerable<AssetBase>> IChannelManager.OnDataRetreived
		{
			add
			{
				this.onDataRetreived += value;
			}
			remove
			{
				this.onDataRetreived -= value;
			}
		}

		event EventHandler<IEnumerable<AssetBase>> IChannelManager.OnOldDataRetreived
		{
			add
			{
				this.onOldDataRetreived += value;
			}
			remove
			{
				this.onOldDataRetreived -= value;
			}
		}

		event EventHandler<IEnumerable<AssetBase>> IChannelManager.OnNewDataRetreived
		{
			add
			{
				this.onNewDataRetreived += value;
			}
			remove
			{
				this.onNewDataRetreived -= value;
			}
		}

		event EventHandler<Channel> IChannelManager.OnNumberFollowersUpdated
		{
			add
			{
				this.onNumberFollowersUpdated += value;
			}
			remove
			{
				this.onNumberFollowersUpdated -= value;
			}
		}
		#endregion
	}
}
