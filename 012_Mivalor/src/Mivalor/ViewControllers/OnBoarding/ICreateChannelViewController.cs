/*
 * Declares ICreateChannelViewController with no members, usable only as a type.
 */
namespace Mivalor.ViewControllers.OnBoarding
{
    public interface ICreateChannelViewController
    {
    }
}
