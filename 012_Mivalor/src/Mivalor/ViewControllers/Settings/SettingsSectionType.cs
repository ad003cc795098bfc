/*
 * Seven settings section kinds, from PremiumContent to Logout, valued 0 to 6 in the order listed.
 */
namespace Mivalor.ViewControllers.Settings
{
    public enum SettingsSectionType
    {
		PremiumContent,
		EditProfileChannel,
       videoQuality,
       StreamQuality,
       OfflineTitle,     
        About,
        Logout
    }
}
