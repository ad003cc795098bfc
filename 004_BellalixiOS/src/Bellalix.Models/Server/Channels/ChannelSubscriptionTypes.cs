/*
 * Subscription sources numbered from Twitter 1 to Android 7; 0 has no name.
 */
namespace Bellalix.Models.Server.Channels
{
    public enum ChannelSubscriptionTypes
    {
        Twitter = 1,
        Facebook,
        Instagram,
        Channel,
        Youtube,
        Google,
        Android
    }
}
