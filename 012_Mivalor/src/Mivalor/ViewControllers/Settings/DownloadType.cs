/*
 * Three download modes, Never, Wifi and Always, valued 0 to 2.
 */
namespace Mivalor.ViewControllers.Settings
{
    public enum DownloadType
    {
        Never,
        Wifi,
        Always
    }
}
