/*
 * Settings manager that overrides only the support email address given to callers.
 */
using Mivalor.Logic.Options;

namespace SelvaVik.Logic.Options
{
	public class SettingsSelvaVikManager : SettingsManager
	{
		public override string GetSupportEmail()
		{
			return "support@mail.example";
		}
	}
}
