/*
 * The four holder kinds used by discovery.
 */
namespace Mivalor.Droid.Views.Discovery
{
    public enum HolderType
    {
        Collection,
        Channel,
        Row,
        Cell
    }
}
