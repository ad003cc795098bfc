/*
 * Declares IFavoritesViewController with no members, usable only as a type.
 */
namespace Mivalor.ViewControllers.Favorites
{
    public interface IFavoritesViewController
    {
    }
}
