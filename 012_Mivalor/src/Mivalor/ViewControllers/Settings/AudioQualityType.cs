/*
 * Two audio quality levels: Low is 0 and High is 1.
 */
namespace Mivalor.ViewControllers.Settings
{
    public enum AudioQualityType
    {
        Low,
        High
    }
}
