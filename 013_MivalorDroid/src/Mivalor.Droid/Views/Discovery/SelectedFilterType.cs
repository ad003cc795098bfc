/*
 * Discovery filter kinds, with Channel as an alias.
 */
namespace Mivalor.Droid.Views.Discovery
{
    public enum SelectedFilterType
    {
        Social,
        /// <summary>
        /// Channel shares Social's value 0, so the two compare equal.
        /// </summary>
        Channel = Social,
        Radio,
        Podcast,
        Music,
        Tunemoji,
        Magazine,
        Post
    }
}
