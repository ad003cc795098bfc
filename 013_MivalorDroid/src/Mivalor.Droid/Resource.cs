/*
 * Inherits every resource id from its base class and adds none.
 */
namespace Mivalor.Droid
{
    public class Resource : global::SelvaVik.Droid.Resource
    {
    }
}
