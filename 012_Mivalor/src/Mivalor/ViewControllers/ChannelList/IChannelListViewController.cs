/*
 * Declares three LoadAllChannels overloads, and each takes a title plus a sequence of Channel,
 * TuneMoji or Track items. The alias fixes Track to the Music model type.
 */
using Bellalix.Models.Server.AudioAsset.Music;
using Bellalix.Models.Server.Channels;
using System.Collections.Generic;
using Bellalix.Models.Server.TuneMojis;
using Mivalor.ViewControllers.ChannelList;
using Bellalix.Models.Channels;
using Track = Bellalix.Models.Server.AudioAsset.Music.Track;

namespace Mivalor.ViewControllers.ChannelList
{
	public interface IChannelListViewController
	{
		void LoadAllChannels(IEnumerable<Channel> channels, string title);

		void LoadAllChannels (IEnumerable<TuneMoji> tuneMoji, string title);

		void LoadAllChannels(IEnumerable<Track> track, string title);
	}
}
