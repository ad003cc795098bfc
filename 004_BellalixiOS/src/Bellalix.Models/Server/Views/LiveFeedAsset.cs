namespace Bellalix.Models.Views.LiveFeed
{
    public enum TeamType
    {
        Home,
        Away
    }
}
