/*
 * Declares builders that each take one server AssetBase and return one app audio model: a music
 * Playlist, a RadioList, a Podcast, or a general IAudioPlaylist.
 */
using Bellalix.Models.Channels;
using Bellalix.Models.Server.AudioAsset;
using Bellalix.Models.Server.AudioAsset.Music;
using Bellalix.Models.Server.AudioAsset.Podcast;
using Bellalix.Models.Server.AudioAsset.Radio;

namespace Bellalix.Utils.Factories.Music{
    public interface IPlaylistCreator{
        Playlist Create(AssetBase assetBase);
    }

    public interface IRadiosCreator{
        RadioList Create(AssetBase asset);
    }

    public interface IPodcastCreator {
        Podcast Create(AssetBase assetBase);
    }

    public interface IAudioPlaylistFactory{
        IAudioPlaylist Create(AssetBase asset);
    }
}
