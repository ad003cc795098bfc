/*
 * Main is a separate value, 3, not an alias of MainSource (0).
 */
namespace Bellalix.Models.Server.Channels
{
	public enum ChannelImageMediaTypes
	{
		MainSource = 0,
		Thumbnail = 1,
		Drop = 2,
		Main
	}
}
