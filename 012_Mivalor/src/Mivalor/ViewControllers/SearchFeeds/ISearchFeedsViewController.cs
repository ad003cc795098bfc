/*
 * Declares ISearchFeedsViewController with no members, usable only as a type.
 */
namespace Mivalor.ViewControllers.SearchFeeds
{
    public interface ISearchFeedsViewController
    {
    }
}
