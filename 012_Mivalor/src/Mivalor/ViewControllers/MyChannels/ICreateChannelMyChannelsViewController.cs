/*
 * Declares ICreateChannelMyChannelsViewController with no members, usable only as a type.
 */
namespace Mivalor.ViewControllers.MyChannels
{
    public interface ICreateChannelMyChannelsViewController
    {
    }
}
