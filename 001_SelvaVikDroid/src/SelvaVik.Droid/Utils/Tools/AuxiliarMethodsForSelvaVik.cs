/*
 * Overrides the base helper's country lookup so it always returns the fixed code "TN".
 */
using Bellalix.Utils.Droid.Tools;

namespace SelvaVik.Droid.Utils.Tools
{
    public class AuxiliarMethodsForSelvaVik : AuxiliarMethods
    {
        public override string GetCountryCode()
        {
            return "TN";
        }
    }
}
