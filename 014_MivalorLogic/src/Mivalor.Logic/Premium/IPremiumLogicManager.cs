/*
 * Declares premium gating: boolean checks for song selection, skipping, playlists and login, set
 * up from a DataStorage and cleared by Reset. CheckPackages takes a Session, and separate events
 * report an expired trial and an expired premium package.
 */
using System;

using Bellalix.Models.Channels;
using Bellalix.Models.Server.Users;

namespace Mivalor.Logic.Premium
{
	public interface IPremiumLogicManager
	{
		void Setup(DataStorage dataStorage);
		/// <summary>
		/// showAlert defaults to true; CanSelectAnySongWithoutDialog is the separate method for the
		/// case without a dialog.
		/// </summary>
		bool CanSelectAnySong(bool showAlert = true);
		bool CanLogIn();
		bool UserPlaylistAvailable();
		bool CanAddMoreTracks(Channel channel);
		bool CanCreatePlaylist();
		bool CanSkipSong(string channelId);
		void Reset();
		string GetPremiumText();
		bool CanSelectAnySongWithoutDialog();
		void CheckPackages(Session session);

		event EventHandler OnPackageTrialExpired;
		event EventHandler OnPackagePremiumExpired;
	}
}
