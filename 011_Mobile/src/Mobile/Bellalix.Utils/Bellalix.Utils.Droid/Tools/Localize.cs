/*
 * Reads the device's default Java locale, turns it into a .NET CultureInfo, and looks up localized
 * strings in the ResourceManager. That manager is set through SetResourceManager, which must
 * happen before GetString is called.
 */
using System.Globalization;
using System.Resources;
using Android.Content;
using Android.App;
using Java.Util;
using Android;
using Bellalix.Utils.Tools;

namespace Bellalix.Utils.Droid.Tools
{
    public class Localize : ILocalize
    {
        ResourceManager resourceManager;

        #region ILocalize implementation
        public CultureInfo GetCurrentCultureInfo()
        {
            Java.Util.Locale javaLocale = Java.Util.Locale.Default; 
            // Java writes locales as en_US, while .NET expects en-US.
            var netLanguage = javaLocale.ToString().Replace("_", "-"); 
            CultureInfo ci = null;
            // check for problems when localization would return a Bad ISO-3166 code
            try
            {
                ci = new CultureInfo(netLanguage);
            }
            catch
            {
                // on android, if we get the short code only, try to guess the full language
    			var shortlanguage = javaLocale.ToString().Substring(0,2);
    			ci = new CultureInfo(shortlanguage);
            } 

			return ci;
        }
        #endregion

        public void SetResourceManager(ResourceManager resourceManager)
        {
            this.resourceManager = resourceManager;
        }

		public string GetString(string name)
		{
			string return_value = resourceManager.GetString(name, GetCurrentCultureInfo());
            // A missing resource yields an empty string instead of null, so callers can use the
            // result directly.
            if(return_value==null)
                return_value = "";
            return return_value;
		}
        public string GetLocale()
        {
            return Java.Util.Locale.Default.ToString();
        }
        public virtual string GetLocaleWithRegion()
        {
            return Java.Util.Locale.Default.ToString().Replace("_", "-");
        }
    }
}
