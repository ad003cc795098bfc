/*
 * Contract that appends assets to a caller-supplied list, built from an untyped elements object
 * that an implementation casts to its own source type.
 */
using System.Collections.Generic;
using Bellalix.Models.Channels;

namespace Bellalix.Channels.Logic.ChannelLogic.Factories
{
    public interface IAssetsCreator
    {
        void Create(IList<AssetBase> assets, object elements);
    }
}
