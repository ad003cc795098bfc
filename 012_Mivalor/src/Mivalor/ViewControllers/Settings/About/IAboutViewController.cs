/*
 * An empty interface that has no members to implement.
 */
namespace Mivalor.ViewControllers.Settings
{
    public interface IAboutViewController
    {
    }
}
