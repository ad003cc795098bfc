/*
 * Download timing and quality choices; quality numbers follow declaration order, not size (Large
 * 1, Low 3).
 */
namespace Bellalix.Models.Download
{
	public enum DownloadWhen
	{
		Never,
		WIFI,
		Always,
		WiFiOrCellular,
		WhileListeningWithWiFi,
		WifiOnly
	}

    public enum DownloadQuality
    {
        Small,
        Large,
        Normal,
        Low,
        High
    }
}
