/*
 * Holds a single client id constant for the Instagram connection.
 */
namespace Bellalix.ServerConnection.InstagramConnection
{
    public static class InstagramData
    {
        public const string ClienId = "selvavik";
    }
}
