/*
 * Declares the lifecycle shared by the cache interfaces: setup with app settings, initialization
 * and data reset.
 */
using Plugin.Settings.Abstractions;

namespace Bellalix.Channels.Logic.Cache
{
    public interface ICacheManager
    {
        void SetUp(ISettings appSettings);

        void Initialize();

        void ResetData();
    }
}
