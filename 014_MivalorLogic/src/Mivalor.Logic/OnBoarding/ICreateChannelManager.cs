/*
 * Declares channel onboarding: a name availability check, channel creation, logout, and a Load
 * that takes a DataStorage.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

using Bellalix.Models.Channels;
using Bellalix.Models.Server.Channels;

namespace Mivalor.Logic.OnBoarding
{
	public interface ICreateChannelManager
	{
		Task<bool> IsChannelNameAvailable(string nameChannels);
		/// <summary>
		/// Here isProfile defaults to true, while IChannelCreator.Create defaults it to false, so
		/// leaving it out gives different results in the two interfaces.
		/// </summary>
		Task<Channel> CreateChannels(
			string nameChannels,
			string color = null,
			MediaItem profileImage = null,
			bool isProfile = true,
			string description = null,
			List<SocialNetwork> socialNetworks = null);

		void Logout();
		void Load(DataStorage dataStorage);
	}
}
