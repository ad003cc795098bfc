/*
 * Declares ISettingsViewController with no members, usable only as a type.
 */
namespace Mivalor.ViewControllers.Settings
{
    public interface ISettingsViewController
    {
    }
}
