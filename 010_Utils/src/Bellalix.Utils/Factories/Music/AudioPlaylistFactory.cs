/*
 * Chooses which creator turns a server audio asset into an IAudioPlaylist. The choice depends only
 * on the asset's Type.
 */
using Bellalix.Models.Channels;
using Bellalix.Models.Server.AudioAsset;

namespace Bellalix.Utils.Factories.Music
{
    public class AudioPlaylistFactory : IAudioPlaylistFactory
    {
        private readonly IPlaylistCreator playlistCreator;
        private readonly IPodcastCreator podcastCreator;
        private readonly IRadiosCreator radiosCreator;

        public AudioPlaylistFactory(IPlaylistCreator playlistCreator, IPodcastCreator podcastCreator, IRadiosCreator radiosCreator)
        {
            this.playlistCreator = playlistCreator;
            this.podcastCreator = podcastCreator;
            this.radiosCreator = radiosCreator;
        }

        /// <summary>
        /// Playlist and Podcast go to their own creators. Every other type, including unknown ones,
        /// falls through to the radio creator, which expects a RadioAsset.
        /// </summary>
        public IAudioPlaylist Create(AssetBase asset)
        {
            if (asset.Type == AssetType.Playlist)
            {
                return playlistCreator.Create(asset);
            }

            if (asset.Type == AssetType.Podcast)
            {
                return podcastCreator.Create(asset);
            }

            return radiosCreator.Create(asset);
        }
    }
}
