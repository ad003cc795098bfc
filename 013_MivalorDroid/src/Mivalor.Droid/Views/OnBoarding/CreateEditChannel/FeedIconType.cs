/*
 * Two feed icon states: add or close.
 */
namespace Mivalor.Droid.Views.OnBoarding.CreateEditChannel
{
    public enum FeedIconType
    {
        Add,
        Close
    }
}
