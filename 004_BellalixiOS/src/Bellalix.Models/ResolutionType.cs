/*
 * Image resolution keys numbered 0 to 19 in declaration order; Fullscreen equals FullScreen (0)
 * and HIGH equals High (7).
 */
namespace Bellalix.Models
{
    public enum ResolutionType
	{
		FullScreen,
		Avatar,
		Thumbnail,
		Drop,
		Original,
		AvatarIndividual,
		Best,
		High,
		hq,
		Medium,
		MediumResolution,
		OverThousand,
		High1024x1024,
		ImageRectangle,
		ImageRectangleWithText,
		VideoPost,
		Uno,
		Regular,
		NAV_96x96,
		QuearterHD,
		Fullscreen = FullScreen,
		HIGH = High
	}
}
