/*
 * Static values shared across the app: screen and status bar sizes, an Apple flag that
 * ImageFormatService reads to choose between empty string and null, and two timeouts that default
 * to 30 and 10.
 */
namespace Bellalix.Utils.Tools
{
    public static class App{

        public static double ScreenWidth;
        public static double ScreenHeight;
        public static double StatusBarHeight ;
        public static bool isApple;

        public static int timeoutTime = 30;
        public static int timeoutSocialNetworkTime = 10;

    }
}
