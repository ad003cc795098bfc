/*
 * Declares IPremiumContentViewController with no members, usable only as a type.
 */
namespace Mivalor.ViewControllers.Settings.Premium
{
    public interface IPremiumContentViewController
    {
    }
}
