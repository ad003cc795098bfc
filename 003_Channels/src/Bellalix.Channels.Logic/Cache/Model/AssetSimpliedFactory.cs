/*
 * Flattens a sequence of assets into AssetSimplified entries, recursing into multinetwork
 * containers so that only their children appear in the output.
 */
namespace Bellalix.Channels.Logic.Cache.Model
{
	using System.Collections.Generic;
	using System.Linq;

	using Bellalix.Models.Channels;

	public class AssetSimpliedFactory : IAssetSimplifiedFactory
	{
		public IEnumerable<AssetSimplified> Create(IEnumerable<AssetBase> assets)
		{
			List<AssetSimplified> assetsSimplified = new List<AssetSimplified>();
			foreach (var asset in assets)
			{
				// Multinetwork assets of type Url are dropped; the check compares the exact
				// runtime type before casting.
				if (asset.GetType() != typeof(MultinetworkAsset) || (asset as MultinetworkAsset).MultinetworkType != MultinetworkType.Url)
				{
					var newAssetSimplified = new AssetSimplified { Id = asset.Id, Type = asset.GetType(), IsBlocked = asset.IsBlocked };
					var newAssetSimplifiedMultiNetwork = asset as MultinetworkAsset;
					if (newAssetSimplifiedMultiNetwork != null && newAssetSimplifiedMultiNetwork.Assets.Any())
					{
						// Children are added in reverse order and the container's own entry is
						// discarded: a container holding [x, y] contributes y, then x. An empty
						// container falls through and is added itself.
						var moreassetsSimplified = this.Create(newAssetSimplifiedMultiNetwork.Assets.Reverse());
						assetsSimplified.AddRange(moreassetsSimplified);
					}
					else
					{
						var assetMivalor = asset as MivalorAsset;
						if (assetMivalor != null)
						{
							if (assetMivalor.PlayList != null)
							{
								newAssetSimplified.MusicData = assetMivalor.PlayList;
							}
						}

						assetsSimplified.Add(newAssetSimplified);
					}
				}
			}

			return assetsSimplified;
		}
	}
}
