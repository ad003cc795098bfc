/*
 * Declares IMyChannelsViewController with no members, usable only as a type.
 */
namespace Mivalor.ViewControllers.MyChannels
{
    public interface IMyChannelsViewController
    {
    }
}
