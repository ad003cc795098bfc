/*
 * Declares IDiscoveryViewController with no members, usable only as a type.
 */
namespace Mivalor.ViewControllers.Discovery
{
    public interface IDiscoveryViewController
    {
    }
}
