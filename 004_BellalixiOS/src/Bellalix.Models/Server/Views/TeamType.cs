/*
 * Home and Away are 0 and 1; LocalTeam and AwayTeam are aliases of them.
 */
namespace Bellalix.Models.Views.LiveFeed
{
    public enum TeamType
    {
        Home,
        Away,
        LocalTeam = Home,
        AwayTeam = Away
    }
}
