/*
 * Declares a single conversion from one AssetBase to a PostBase, with no channel or color input.
 */
using Bellalix.Models.Channels;
using Bellalix.Models.Views;

namespace Mivalor.Logic.Factories
{
	public interface IMusicPostFactory
	{
		PostBase Create(AssetBase asset);
	}
}
