/*
 * Declares IMainViewController with no members, usable only as a type.
 */
namespace Mivalor.ViewControllers.Main
{
    public interface IMainViewController
    {
    }
}
