/*
 * Four video quality choices, Low through Auto, valued 0 to 3.
 */
namespace Mivalor.ViewControllers.Settings
{
    public enum VideoQualityType
    {
        Low,
        Medium,
        High,
        Auto
    }
}
