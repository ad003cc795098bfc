/*
 * Fills an existing asset with music data from a ChannelContent, using the first non-null of
 * PlaylistInfo, PodcastInfo and RadioInfo in that order; if all three are null the asset is left
 * untouched. Playlists and podcasts add one child asset per track or episode to the multinetwork
 * asset's Assets list, and each child shares the parent's PlayList value. Radios only get an id
 * and images. CreatesImages appends one PostImage per image URL and serves all three paths.
 */
using Bellalix.Models.Channels;
using Bellalix.Models.Server.Channels;
using System.Collections.Generic;

namespace Bellalix.Channels.Logic.ChannelLogic.Factories
{
    public class MusicAssetBuilder : IMusicAssetBuilder
    {
        public void Create(ChannelContent channelContent, AssetBase asset)
        {
            if (channelContent.PlaylistInfo != null)
            {
                (asset as PlaylistAsset).PlaylistId = channelContent.PlaylistInfo.Id;
                this.CreateTrackAssets(asset as MultinetworkAsset, channelContent.PlaylistInfo.Tracks);
            }
            else if (channelContent.PodcastInfo != null)
            {
                this.CreatePodcastAssets(asset as MultinetworkAsset, channelContent.PodcastInfo.Episodes, channelContent.PodcastInfo.ImagesUrl);
            }
            else if (channelContent.RadioInfo != null)
            {
                (asset as RadioAsset).RadioId = channelContent.RadioInfo.Id.ToString();
                this.CreatesImages(channelContent.RadioInfo.ImagesUrl, asset);
            }
        }

        /// <summary>
        /// Both the track title and the user name use the artist, and the track name goes to
        /// Content. Order, external id, availability and the lyrics flag are copied as given.
        /// </summary>
        private void CreateTrackAssets(MultinetworkAsset multinetworkAssets, IList<Track> tracks)
        {
            foreach (var track in tracks)
            {
                TrackAsset trackAsset = new TrackAsset()
                {
                    Id = track.Id.ToString(),
                    Title = track.ArtistName,
                    Content = track.Name,
                    User = new User { Name = track.ArtistName },
                    PlayList = multinetworkAssets.PlayList,
                    Order = track.Order,
                    ExternalId = track.ExternalId,
                    Available = track.Available,
                    Lyrics = track.LyricAvailable,
                    ArtistName = track.ArtistName
                };

                this.CreatesImages(track.ImagesUrl, trackAsset);

                multinetworkAssets.Assets.Add(trackAsset);
            }
        }

        private void CreatePodcastAssets(MultinetworkAsset multinetworkAssets, IList<Episode> episodes, IList<ImagesUrl> images)
        {
            foreach (var episode in episodes)
            {
                // Each episode gets the same podcast-level images, not images of its own. The
                // episode title fills both Content and the user name.
                MivalorAsset podcastAsset = new MivalorAsset()
                {
                    Id = episode.Id,
                    Content = episode.Title,
                    User = new User { Name = episode.Title },
                    PlayList = multinetworkAssets.PlayList,
                    Time = episode.Created
                };

                this.CreatesImages(images, podcastAsset);

                multinetworkAssets.Assets.Add(podcastAsset);
            }
        }

        /// <summary>
        /// Appends rather than replaces, so any images already on the asset stay ahead of these.
        /// </summary>
        private void CreatesImages(IList<ImagesUrl> images, AssetBase asset)
        {
            foreach (var imageUrl in images)
            {
                PostImage image = new PostImage { Url = imageUrl.ImageUrl };

                asset.Images.Add(image);
            }
        }
    }
}
