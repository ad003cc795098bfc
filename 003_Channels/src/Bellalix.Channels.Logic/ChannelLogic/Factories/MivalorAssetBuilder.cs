/*
 * Builds a display asset from a server ChannelContent. The channel type picks the concrete asset
 * class, common fields are copied, a type-specific step fills media, nested assets or music data,
 * and scheduling dates adjust the times last. Multinetwork contents recurse into CreateAsset for
 * each child and pass the same premium flags down. Music, podcast and radio contents go to the
 * injected IMusicAssetBuilder, which changes the asset in place. For plain channel contents
 * ProcessChannel may return a new VideoAsset for Youtube links, so callers must use the returned
 * value and not the instance created first.
 */
using System.Linq;
using Bellalix.Models.Channels;
using Bellalix.Models.Server.Channels;

namespace Bellalix.Channels.Logic.ChannelLogic.Factories
{
    public class MivalorAssetBuilder : IMivalorAssetBuilder
    {
        /// <summary>
        /// Fills music, podcast and radio assets in place; used by the Music, Podcast and Radio
        /// branches of CreateAsset.
        /// </summary>
        private readonly IMusicAssetBuilder musicAssetBuilder;

        public MivalorAssetBuilder(IMusicAssetBuilder musicAssetBuilder)
        {
            this.musicAssetBuilder = musicAssetBuilder;
        }

        public AssetBase CreateAsset(ChannelContent content, bool isPremium = false, bool isSubscribed = false)
        {
            AssetBase asset;

            // Only the concrete class is chosen here. Any ChannelType not listed, MivalorChannel
            // included, falls back to MivalorAsset, and ProcessVideo and ProcessLive rely on that
            // class when they cast.
            if (content.ChannelType == ChannelType.Multinetwork)
            {
                asset = new MultinetworkAsset();
            }
            else if (content.ChannelType == ChannelType.Music)
            {
                asset = new PlaylistAsset();
            }
            else if (content.ChannelType == ChannelType.Podcast)
            {
                asset = new PodcastAsset();
            }
            else if (content.ChannelType == ChannelType.Radio)
            {
                asset = new RadioAsset();
            }
            else
            {
                asset = new MivalorAsset();
            }

            asset.Title = content.Title;
            asset.Content = content.Description;
            asset.Id = content.Id.ToString();
            asset.Time = content.Created;
            // StartTime begins equal to Created and may be overwritten later by SeeOnDate.
            asset.StartTime = asset.Time;
            // Blocked only when isPremium is true and isSubscribed is false; every other pair of
            // flags gives false.
            asset.IsBlocked = isPremium && !isSubscribed;
            // Infinite content counts as live from the start; a StopOnDate can also set
            // IsLiveEvent further down.
            asset.IsLiveEvent = content.Infinite;
            asset.IsInfinite = content.Infinite;
            asset.LikesNumber = content.TotalLikes;
            asset.ViewsNumber = content.TotalViews;
            asset.IsLiked = content.Liked;
            asset.MinDistance = content.MinDistance;

            // Location is copied before the type-specific step so media assets keep it. The
            // Youtube path builds a new asset and copies location again.
            ProcessLocation(asset, content);

            if (content.User != null)
            {
                asset.User = new User
                {
                    Id = content.User.UserId.ToString(),
                    Name = content.User.Name,
                    Image = content.User.ImageUrl,
                    MainChannelId = content.User.MainChannelId.ToString()
                };
            }

            // Type-specific step. Only the MivalorChannel branch can return a different object, so
            // its result is assigned back to asset.
            if (content.ChannelType == ChannelType.MivalorChannel)
            {
                asset = ProcessChannel(asset, content);
            }
            else if (content.ChannelType == ChannelType.Multinetwork)
            {
                (asset as MultinetworkAsset).MultinetworkType = MultinetworkType.Disney;

                // Each child gets the same isPremium and isSubscribed values, so children are
                // blocked exactly when the parent is.
                foreach (var channelContent in content.Content)
                {
                    (asset as MultinetworkAsset).Assets.Add(CreateAsset(channelContent, isPremium, isSubscribed));
                }
            }
            else if (content.ChannelType == ChannelType.Music || content.ChannelType == ChannelType.Podcast)
            {
                (asset as MultinetworkAsset).MultinetworkType = MultinetworkType.Playlist;
                // Music and podcast contents both get the Playlist multinetwork type before the
                // music builder adds tracks or episodes.
                this.musicAssetBuilder.Create(content, asset);
            }
            else if (content.ChannelType == ChannelType.Radio)
            {
                // The builder picks its branch from whichever of PlaylistInfo, PodcastInfo or
                // RadioInfo is set, not from ChannelType.
                this.musicAssetBuilder.Create(content, asset);
            }

            // Date overrides run after the type step, so they also apply to a replaced Youtube
            // asset. Example: with both dates set, StartTime ends at SeeOnDate, Time ends at
            // StopOnDate, and the asset is marked live.
            if (content.SeeOnDate != null)
            {
                asset.StartTime = content.SeeOnDate.Value;
                asset.Time = asset.StartTime;
            }

            if (content.StopOnDate != null)
            {
                asset.Time = content.StopOnDate.Value;
                asset.IsLiveEvent = true;
            }

            // Infinite content with no stop date gets Time set to the current UTC moment, which
            // replaces Created and any SeeOnDate value; StartTime keeps its value.
            if (content.Infinite)
            {
                if (content.StopOnDate == null)
                {
                    asset.Time = System.DateTime.UtcNow;
                }
            }

            return asset;
        }

        /// <summary>
        /// Chooses the handling from ContentType and, for Url contents, from UrlAsset.Type. A Url
        /// with a null UrlAsset or another type, or any other media type, returns the asset
        /// unchanged.
        /// </summary>
        private AssetBase ProcessChannel(AssetBase asset, ChannelContent content)
        {
            if (content.ContentType == MediaType.Image)
            {
                return this.ProcessImage(asset, content);
            }
            else if (content.ContentType == MediaType.Video)
            {
                return this.ProcessVideo(asset, content);
            }
            else if (content.ContentType == MediaType.Url && content.UrlAsset?.Type == ExternalContentType.Youtube)
            {
                // Youtube links produce a new VideoAsset, so the user, counters and like state are
                // copied from the asset built so far; title, text and times come from the content
                // inside ProcessYoutubeVideos.
                var videoAsset = this.ProcessYoutubeVideos(content);
                videoAsset.User = asset.User;
                videoAsset.LikesNumber = asset.LikesNumber;
                videoAsset.ViewsNumber = asset.ViewsNumber;
                videoAsset.IsLiked = asset.IsLiked;
                this.ProcessLocation(videoAsset, content);
                return videoAsset;
            }
            else if (content.ContentType == MediaType.Url && content.UrlAsset?.Type == ExternalContentType.Stream)
            {
                return this.ProcessLive(asset, content);
            }

            return asset;
        }

        /// <summary>
        /// Adds the content Url as an image. A non-null Orientation is cast directly to ImageShape,
        /// so the two enums must share numeric values, and the shape is set on the first image in
        /// the list.
        /// </summary>
        private AssetBase ProcessImage(AssetBase asset, ChannelContent content)
        {
            asset.HasMediaContent = true;
            asset.MediaType = MediaType.Image;
            asset.Images.Add(new PostImage { Url = content.Url });

            if (content.Image.Orientation != null)
            {
                asset.Images.First().Shape = (ImageShape)content.Image.Orientation.Value;
            }

            return asset;
        }

        /// <summary>
        /// The video link goes to both VideoUrl and Video.Url. The thumbnail comes from
        /// content.Video.ImageUrl and is always marked Square.
        /// </summary>
        private AssetBase ProcessVideo(AssetBase asset, ChannelContent content)
        {
            asset.HasMediaContent = true;
            (asset as MivalorAsset).VideoUrl = content.Url;
            (asset as MivalorAsset).Video.Url = content.Url;
            asset.MediaType = MediaType.Video;
            asset.Images.Add(
                new PostImage
                {
                    Url = content.Video.ImageUrl,
                    Shape = ImageShape.Square
                });

            return asset;
        }

        /// <summary>
        /// Id and Url are both the link. The thumbnail id is the text after the last '=': a link
        /// ending in 'v=abc123' gives abc123. With no '=' LastIndexOf returns -1, so the whole link
        /// is used.
        /// </summary>
        private AssetBase ProcessYoutubeVideos(ChannelContent content)
        {
            var asset = new VideoAsset
            {
                Id = content.Url,
                Url = content.Url,
                Time = content.Created,
                StartTime = content.Created,
                Content = content.Description,
                Title = content.Title,
                IsVisible = true,
                VideoType = VideoTypes.Youtube
            };

            asset.Images.Add(new PostImage
            {
                Url = string.Format("http://i1.ytimg.com/vi/{0}/mqdefault.jpg", asset.Id.Substring(asset.Id.LastIndexOf("=") + 1))
            });

            return asset;
        }

        /// <summary>
        /// Stream links are marked live with the VideoStream type. The post URL is the stream link,
        /// the preview image comes from UrlAsset.ImageUrl, and MediaType is set to Image.
        /// </summary>
        private AssetBase ProcessLive(AssetBase asset, ChannelContent content)
        {
            asset.IsLiveEvent = true;
            asset.LiveType = LiveType.VideoStream;
            (asset as MivalorAsset).PostUrl = content.Url;

            asset.Images.Add(
                new PostImage
                {
                    Url = content.UrlAsset.ImageUrl
                });
            asset.HasMediaContent = true;
            asset.MediaType = MediaType.Image;

            return asset;
        }

        /// <summary>
        /// Writes the four location fields into the asset's existing Location object instead of
        /// creating a new one.
        /// </summary>
        private void ProcessLocation(AssetBase asset, ChannelContent content)
        {
            asset.Location.Longitude = content.Longitude;
            asset.Location.Latitude = content.Latitude;
            asset.Location.Altitude = content.Altitude;
            asset.Location.Locality = content.Locality;
        }
    }
}
