/*
 * Creates a new resource manager for the AppResources string table embedded in this assembly on
 * each call.
 */
using System.Resources;
using System.Reflection;

namespace SelvaVik.Logic.Factory
{
    public static class StringsFactory
    {
        public static ResourceManager GetResourceManager()
        {
            return new ResourceManager("SelvaVik.Logic.Resources.AppResources", typeof(StringsFactory).GetTypeInfo().Assembly);
        }
    }
}
