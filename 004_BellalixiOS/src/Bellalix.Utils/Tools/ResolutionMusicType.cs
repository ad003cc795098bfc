/*
 * Music image sizes numbered 0 to 10 in declaration order; Fullscreen aliases FullScreen (2), and
 * the numbers do not rank size.
 */
namespace Bellalix.Utils.Tools
{
    public enum ResolutionMusicType
    {
        Thumbnail = 0,
        Player = 1,
        FullScreen = 2,
        FullScreenHD = 3,
        AvatarHome,
        Drop,
        XS,
        Cell,
        Normal,
        Big,
        Min,
        Fullscreen = FullScreen
    }
}
