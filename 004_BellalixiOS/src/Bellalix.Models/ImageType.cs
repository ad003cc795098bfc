namespace Bellalix.Models
{
    public enum ResolutionType
	{
		FullScreen,
		Avatar,
		Thumbnail,
		Drop,
		Original
	}
}
