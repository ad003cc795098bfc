/*
 * Reports whether a refreshed asset list holds anything the old list lacked. Both lists are
 * reduced to simplified assets by the injected factory, and only their ids are compared.
 */
using System.Collections.Generic;
using System.Linq;
using Bellalix.Channels.Logic.Cache.Model;
using Bellalix.Models.Channels;

namespace Bellalix.Channels.Logic.Helpers
{
    public class DataComparer : IDataComparer
    {
        private readonly IAssetSimplifiedFactory assetSimplifiedFactory;
        public DataComparer(IAssetSimplifiedFactory assetSimplifiedFactory)
        {
            this.assetSimplifiedFactory = assetSimplifiedFactory;
        }
        public bool CheckForNewData(IEnumerable<AssetBase> oldAssets, IEnumerable<AssetBase> newAssets)
        {
            var oldSimplifiedAssets = assetSimplifiedFactory.Create(oldAssets);
            var newSimplifiedAssets = assetSimplifiedFactory.Create(newAssets);

            // Returns false only when the new list is no longer than the old one and every new id
            // is found among the old ids. Example: old {a,b,c} with new {b,c} gives false; new
            // {c,d} gives true because d is unknown; new {a,b,c,a} gives true because 4 > 3.
            if (oldSimplifiedAssets.Count() >= newSimplifiedAssets.Count() && newSimplifiedAssets.All(oa => oldSimplifiedAssets.Any(ns => ns.Id == oa.Id)))
            {
                return false;
            }
            return true;
        }
    }
}
