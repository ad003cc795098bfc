/*
 * Returns a fixed support address; GetSupportEmail is virtual, so a subclass can override it.
 */
namespace Mivalor.Logic.Options
{
	public class SettingsManager:ISettingsManager
	{
		#region ISettingsManager implementation
		const string SupportMail = "support@app-help.example";

		public virtual string GetSupportEmail ()
		{
			return SupportMail;
		}
		#endregion
	}
}
