/*
 * String constants grouped in one static class; because they are const, their values are compiled
 * into each calling assembly, so changing one requires rebuilding the callers.
 */
namespace Bellalix.ServerConnection.Operations
{
    public static class ChannelOperations
    {
        public const string Login = "Login";
        public const string EventGroup = "EventGroup";
        public const string Events = "events";

        public const string Event = "Event";

        public const string AssetController = "AssetController";

        public const string Songs = "filestream";

        public const string Channel = "channel";

        public const string UserChannel = "userchannel";
    }
}
