/*
 * Turns a server PlaylistAsset into a Playlist model, mapping each child asset to a Track and each
 * PostImage to an AudioImageUrl. A failed cast or a non-numeric id surfaces as an exception,
 * because nothing here guards against them.
 */
using System.Collections.Generic;
using Bellalix.Models.Channels;
using Bellalix.Models.Server.AudioAsset;
using Bellalix.Models.Server.AudioAsset.Music;

namespace Bellalix.Utils.Factories.Music
{
    public class PlaylistCreator : IPlaylistCreator
    {
        /// <summary>
        /// The `as` cast gives null for any other asset type, and the first property access then
        /// throws. TracksCount counts every child asset, before any conversion happens.
        /// </summary>
        public Playlist Create(AssetBase assetBase)
        {
            var playlistAsset = assetBase as PlaylistAsset;

            var playlist = new Playlist
            {
                id = long.Parse(playlistAsset.Id),
                TracksCount = playlistAsset.Assets.Count,
                type = 4,
                name = playlistAsset.Title,
                imagesUrl = CreateImages(playlistAsset.Images),
                tracks = CreateTracks(playlistAsset.Assets)
            };

            return playlist;
        }

        /// <summary>
        /// Keeps the source order. Each child must be a TrackAsset with a numeric Id, because
        /// long.Parse throws on anything else.
        /// </summary>
        private IList<Track> CreateTracks(IEnumerable<AssetBase> tracks)
        {
            var tracksCreated = new List<Track>();

            foreach (var track in tracks)
            {
                var trackAsset = track as TrackAsset;

                var item = new Track
                {
                    id = long.Parse(trackAsset.Id),
                    artistName = trackAsset.ArtistName,
                    imagesUrl = CreateImages(trackAsset.Images),
                    name = trackAsset.Content,
                    available = trackAsset.Available,
                    Order = trackAsset.Order,
                    externalId = trackAsset.ExternalId
                };

                tracksCreated.Add(item);
            }

            return tracksCreated;
        }

        /// <summary>
        /// The image width becomes the size that ImageUrlOperations.SetSize compares against the
        /// requested dimensions. Example: a PostImage with Width 300 yields size 300 and the same
        /// Url.
        /// </summary>
        private IList<AudioImageUrl> CreateImages(IList<PostImage> images)
        {
            IList<AudioImageUrl> urls = new List<AudioImageUrl>();

            foreach (var image in images)
            {
                var imageUrl = new AudioImageUrl
                {
                    imageUrl = image.Url,
                    size = image.Width
                };

                urls.Add(imageUrl);
            }

            return urls;
        }
    }
}
