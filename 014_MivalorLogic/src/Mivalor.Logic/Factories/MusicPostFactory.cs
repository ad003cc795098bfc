/*
 * Turns an audio asset into a view post, chosen by the exact runtime type of its playlist. A
 * Playlist gives a PlaylistPost with one AudioPost per track, and a RadioList gives a single
 * RadioPost. Anything else is treated as a Podcast and gives a PodcastPost with one AudioPost per
 * episode. A missing playlist is first built by the audio playlist factory and kept on the asset.
 */
using Bellalix.Models.Channels;
using Bellalix.Models.Server.AudioAsset.Music;
using Bellalix.Models.Server.AudioAsset.Podcast;
using Bellalix.Models.Server.AudioAsset.Radio;
using Bellalix.Models.Views;
using Bellalix.Utils.Factories.Music;
using POST = Bellalix.Models.Server.AudioAsset;

namespace Mivalor.Logic.Factories
{
    public class MusicPostFactory : IMusicPostFactory
    {
        private readonly IAudioPlaylistFactory audioPlaylistCreator;

        public MusicPostFactory(IAudioPlaylistFactory audioPlaylistCreator)
        {
            this.audioPlaylistCreator = audioPlaylistCreator;
        }

        /// <summary>
        /// Because the created playlist is stored back on the asset, later calls reuse it instead
        /// of building it again. A playlist whose type is neither Playlist nor RadioList, including
        /// a subclass of either, reaches the Podcast cast, which throws InvalidCastException if it
        /// is not a Podcast.
        /// </summary>
        public PostBase Create(AssetBase asset)
        {
            if (asset.PlayList == null)
            {
                asset.PlayList = audioPlaylistCreator.Create(asset);
            }

            if (asset.PlayList.GetType() == typeof(Playlist))
            {
                return CreatePlaylis((Playlist)asset.PlayList);
            }

            if (asset.PlayList.GetType() == typeof(RadioList))
            {
                return CreateRadio((RadioList)asset.PlayList);
            }
            return CreatePodcast((Podcast)asset.PlayList);
        }

        private PostBase CreatePlaylis(Playlist playlist)
        {
            var postBase = new PlaylistPost
                               {
                                   Title = playlist.name,
                                   MusicId = playlist.id.ToString(),
                                   Playlist = playlist,
                                   Posts = CreateTracks(playlist)
                               };
            return postBase;
        }

        /// <summary>
        /// Track Order becomes a zero-based Position, so Order 1 gives Position 0. The artist name
        /// becomes the title, the track name the text, and the post's user is named after the
        /// playlist's artist. Every image URL of the track is copied.
        /// </summary>
        private System.Collections.Generic.IList<PostBase> CreateTracks(Playlist playlist)
        {
            System.Collections.Generic.IList<PostBase> tracks = new System.Collections.Generic.List<PostBase>();
            foreach (Track track in playlist.tracks)
            {
                var audioPost = new AudioPost
                                    {
                                        Id = track.id.ToString(),
                                        Title = track.artistName,
                                        TextData = track.name,
                                        Position = track.Order - 1,
                                        Playlist = playlist,
                                        User = new Bellalix.Models.Views.User { Name = playlist.artistName }
                                    };
                foreach (var imageUrl in track.imagesUrl)
                {
                    audioPost.ImageData.Add(new ImageData { Url = imageUrl.imageUrl });
                }
                tracks.Add(audioPost);
            }
            return tracks;
        }

        /// <summary>
        /// Unlike the playlist and podcast posts, a radio post puts the radio's id in Id rather
        /// than MusicId and has no child posts. Its description becomes the title and its name the
        /// text.
        /// </summary>
        private PostBase CreateRadio(RadioList radioList)
        {
            var postBase = new RadioPost
                               {
                                   Id = radioList.id.ToString(),
                                   Title = radioList.description,
                                   TextData = radioList.name
                               };
            foreach (var imageUrl in radioList.imagesUrl)
            {
                postBase.ImageData.Add(new ImageData { Url = imageUrl.imageUrl });
            }
            postBase.Playlist = radioList;
            return postBase;
        }

        private PostBase CreatePodcast(Podcast podcast)
        {
            var postBase = new PodcastPost
                               {
                                   Title = podcast.name,
                                   MusicId = podcast.id.ToString(),
                                   Playlist = podcast,
                                   Posts = CreateEpisodes(podcast)
                               };
            return postBase;
        }

        /// <summary>
        /// Episode posts are tagged as podcast posts and take the episode time as both Time and
        /// StartTime. They get no title.
        /// </summary>
        private System.Collections.Generic.IList<PostBase> CreateEpisodes(Podcast podcast)
        {
            System.Collections.Generic.IList<PostBase> episodes = new System.Collections.Generic.List<PostBase>();
            foreach (PodcastEpisode episode in podcast.Episodes)
            {
                var audioPost = new AudioPost
                {
                    Id = episode.id.ToString(),
                    TextData = episode.name,
                    SocialNetworkType = SocialNetworkType.Podcast,
                    Playlist = podcast,
                    Time = episode.Time,
                    StartTime = episode.Time,
                };
                foreach (var imageUrl in episode.imagesUrl)
                {
                    audioPost.ImageData.Add(new ImageData { Url = imageUrl.imageUrl });
                }
                episodes.Add(audioPost);
            }
            return episodes;
        }
    }
}
