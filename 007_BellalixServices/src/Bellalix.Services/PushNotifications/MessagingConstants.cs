/*
 * Holds the string constant used for channel subscriptions in push messaging.
 */
namespace Bellalix.Services.PushNotifications
{
    public static class MessagingConstants
    {
        public const string ChannelSubscription = "channel";
    }
}
