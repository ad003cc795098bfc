/*
 * Declares availability checks for player controls and offline mode, set up from a DataStorage;
 * only the offline check depends on a channel id.
 */
using Bellalix.Models.Channels;
using Bellalix.Models.Server.Users;

namespace Mivalor.Logic.Premium
{
	public interface IVisualElementsAvailabilityManager
	{
		void SetUp(DataStorage dataStorage);
		bool IsOffllineModeAvailable(string channelId);
		bool IsShuffleAllowed();
		bool IsBackVisible();
		bool IsRepeatVisible();
		bool IsLyricsAvailable();
	}
}
