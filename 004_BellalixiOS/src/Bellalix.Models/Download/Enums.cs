namespace Bellalix.Models.Download
{
	public enum DownloadWhen
	{
		Never,
		WIFI,
		Always
	}

    public enum DownloadQuality
    {
        Small,
        Large
    }
}
