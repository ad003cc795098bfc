/*
 * Looks up strings by name, with the ResourceManager given through SetResourceManager, and reports
 * the current culture and a locale string that includes the region.
 */
using System.Globalization;
using System.Resources;

namespace Bellalix.Utils.Tools
{
    public interface ILocalize
    {
        CultureInfo GetCurrentCultureInfo();

        void SetResourceManager(ResourceManager resourceManager);

        string GetString(string name);
       
        string GetLocaleWithRegion();

    }
}
