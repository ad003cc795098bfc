/*
 * Carries a single string user identifier, which is null until set.
 */
namespace Bellalix.Models.Server.AudioAsset.Music.Analytics
{
    public class CategoryAnalytics
    {
        public string UserId { get; set; }
    }
}
