/*
 * Declares two Create overloads for a channel: one returns void, and the other maps a sequence of
 * assets into a new asset sequence.
 */
using System.Collections.Generic;

using Bellalix.Models.Channels;
using Bellalix.Models.Views;

namespace Mivalor.Logic.Factories
{
	public interface IMultinetworkCreator
	{
		void Create(Channel channel);
		IEnumerable<AssetBase> Create(IEnumerable<AssetBase> assets, Channel channel);
	}
}
