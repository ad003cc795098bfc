/*
 * Contract for loading a given post in full.
 */
using Bellalix.Models.Views;

namespace Mivalor.Droid.Views.Adapters.General
{
    public interface IFullPostLoader
    {
        void LoadFullPost(PostBase post);
    }
}
