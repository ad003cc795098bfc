/*
 * Declares ISearchViewController with no members, usable only as a type.
 */
namespace Mivalor.ViewControllers.Search
{
    public interface ISearchViewController
    {
    }
}
