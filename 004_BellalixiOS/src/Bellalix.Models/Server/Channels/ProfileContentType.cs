/*
 * Nothing (5) is a separate value from None (0); Avatar is 6.
 */
namespace Bellalix.Models.Server.Channels
{
    public enum ProfileContentType
    {
        None = 0,

        Profile = 1,

        Background = 2,

        Signature = 3,

        Logo = 4,
        Nothing,
        Avatar
    }
}
