/*
 * Turns server assets, either a channel's assets or a single user Drop, into view posts. The
 * central Create(asset, color, channelName) picks a post class from the asset type. Buzz assets
 * become image, album, video, audio or text posts; video assets become YouTube or plain video
 * posts; multinetwork assets build their child posts through the same Create; music-related types
 * are handed to the injected music post factory. FillPost then copies shared fields onto the
 * result: text, time, id, colours, location, likes and user. The channel-level Create also fills
 * missing user details from the channel and decides editability. Whether the viewer has linked the
 * post's network is read from the current session's identities.
 */
using System.Collections.Generic;
using System.Linq;
using Bellalix.Models.Channels;
using Bellalix.Models.Server.Users;
using Bellalix.Models.Views;
using XLabs.Ioc;
using System;

namespace Mivalor.Logic.Factories
{
    public class PostsFactory : IPostsFactory
    {
        /// <summary>
        /// Injected builder that handles all music, playlist, podcast, radio, Vevo, YouTube music
        /// and Spotify assets.
        /// </summary>
        private readonly IMusicPostFactory musicPostFactory;
        /// <summary>
        /// Taken from the XLabs Resolver in the constructor rather than passed in. Its Session is
        /// read every time a post is filled.
        /// </summary>
        private readonly Mivalor.Logic.SessionLogic.ISessionManager sessionManager;

        public PostsFactory(IMusicPostFactory musicPostFactory)
        {
            this.musicPostFactory = musicPostFactory;
            this.sessionManager = Resolver.Resolve<Mivalor.Logic.SessionLogic.ISessionManager>();
        }

        public IList<PostBase> Create(IEnumerable<AssetBase> assets, Channel channel)
        {
            IList<PostBase> posts = new List<PostBase>();
            // Walks a ToList snapshot of the assets. Assets that produce no post, such as unlisted
            // types, are dropped from the result.
            foreach (AssetBase asset in assets.ToList())
            {
                PostBase post = this.Create(asset, channel.Color, channel.Name);
                if (post != null)
                {
                    this.FillUserPost(channel, post);
                    posts.Add(post);
                }
            }

            return posts;
        }

        public PostBase Create(Drop drop)
        {
            // A Drop is wrapped as a single-image asset with an empty user and then built through
            // the same path as channel assets, with "User" as the channel name.
            AssetBase asset = new MivalorAsset()
            {
                Content = drop.Text,
                Id = drop.Id,
                HasMediaContent = true,
                MediaType = MediaType.Image,
                Time = drop.Created,
                Images = new List<PostImage> { 
                    new PostImage()
                    {
                        Url = drop.ImageUrl
                    }
                },
                User = new Bellalix.Models.Channels.User()
            };

            return this.Create(asset, drop.Color, "User");
        }

        public PostBase Create(AssetBase asset, string color, string channelName)
        {
            PostBase post = null;
            
            // Each cast below relies on the asset's Type value matching its runtime class. Types
            // not listed leave post null, and callers skip null results.
            switch (asset.Type)
            {
                case AssetType.Buzz:
                    post = this.CheckBuzzAssets((BuzzAsset)asset, color, channelName);
                    if (post != null)
                    {
                        this.AssignBuzzIcon(post, (BuzzAsset)asset);
                    }

                    break;
                case AssetType.VideoYoutube:
                case AssetType.Video:
                    // Both video asset types are tagged with the Youtube network, whichever post
                    // class CheckVideoType picks.
                    post = this.CheckVideoType((VideoAsset)asset);
                    if (post != null)
                    {
                        post.SocialNetworkType = SocialNetworkType.Youtube;
                    }

                    break;
                case AssetType.Multinetwork:
                    post = this.CreateMultinetworkPost((MultinetworkAsset)asset, color, channelName);
                    break;
                case AssetType.Rss:
                    // Left empty here; FillPost copies the RSS channel and item data into it.
                    post = new RssPost();
                    break;
                case AssetType.Music:
                case AssetType.Playlist:
                case AssetType.Podcast:
                case AssetType.Radios:
                    // Every music-related type goes to the same music post factory call.
                    post = this.musicPostFactory.Create(asset);
                    break;
                case AssetType.Vevo:
                    post = this.musicPostFactory.Create(asset);
                    break;
                case AssetType.YoutubeMusic:
                    post = this.musicPostFactory.Create(asset);
                    break;
                case AssetType.Spotify:
                    post = this.musicPostFactory.Create(asset);
                    break;
            }

            // Shared fields are copied only when a post was built, so an unlisted type returns
            // null untouched.
            if (post != null)
            {
                this.FillPost(post, asset, color, channelName);
            }

            return post;
        }

        public IList<PostBase> Create(Channel channel)
        {
            return this.Create(channel.Assets, channel);
        }

        /// <summary>
        /// Matches exact runtime types only, so subclasses of the two video classes are not kept.
        /// Null entries are skipped.
        /// </summary>
        public IList<PostBase> GetOnlyVideos(IList<PostBase> postToFilter)
        {
            IList<PostBase> onlyVideos = new List<PostBase>();

            foreach (PostBase postBase in postToFilter.ToList())
            {
                if (postBase != null)
                {
                    if (postBase.GetType() == typeof(YoutubeVideoPost) || postBase.GetType() == typeof(VideoPost))
                    {
                        onlyVideos.Add(postBase);
                    }             
                }
            }

            return onlyVideos;
        }

        public MultiNetworkPostBase CreatePlaylist(Channel channel)
        {
            return null;
        }

        private void FillUserPost(Channel channel, PostBase post)
        {
            // Channel values fill only fields that are empty or whitespace, so a user copied from
            // the asset keeps its own name, image and channel id.
            if (string.IsNullOrWhiteSpace(post.User.Name))
            {
                post.User.Name = channel.Name;
            }

            if (string.IsNullOrWhiteSpace(post.User.Image))
            {
                post.User.Image = channel.ImageUrl;
            }

            if (string.IsNullOrWhiteSpace(post.User.MainChannelId))
            {
                post.User.MainChannelId = channel.Id;
            }

            // A post is editable only when the channel is editable and the post is either native
            // Mivalor or a PlaylistPost. A Twitter post in an editable channel stays read-only.
            post.IsEditable = channel.IsEditable && (post.SocialNetworkType == SocialNetworkType.Mivalor || post.GetType() == typeof(PlaylistPost));
        }

        private void FillPost(PostBase post, AssetBase asset, string channelColor, string channelName)
        {
            // An RSS post takes its text from the RSS fields instead of the asset content and is
            // tagged as News.
            if (asset.Type == AssetType.Rss)
            {
                FillRssPost((RssPost)post, (RssAsset)asset);
                post.SocialNetworkType = SocialNetworkType.News;
            }
            else if (string.IsNullOrEmpty(post.TextData))
            {
                // Text that the type-specific builder already set is kept.
                post.TextData = asset.Content;
            }

            if (!string.IsNullOrEmpty(asset.Title) && string.IsNullOrEmpty(post.Title))
            {
                post.Title = asset.Title;
            }

            // Each child of a playlist or podcast is filled from the same parent asset, so
            // children share its colours, user and location. Children are filled before the
            // container.
            if (post.GetType() == typeof(PlaylistPost) || post.GetType() == typeof(PodcastPost))
            {
                foreach(PostBase postBase in ((MultiNetworkPostBase)post).Posts.ToList())
                {
                    FillPost(postBase, asset, channelColor, channelName);
                }
            }

            // The ?? keeps Time, StartTime and Id when the builder already set them, as
            // CreateAlbum does for Time. The fields after these are overwritten from the asset
            // every time.
            post.Time = post.Time ?? asset.Time;
            post.StartTime = post.StartTime ?? asset.StartTime;
            post.Id = post.Id ?? asset.Id;
            // The colour pair comes from ColorsFactory: "Blue" gives DarkColor "DeepBlue" and
            // TextColor "White".
            post.Color = channelColor;
            post.DarkColor = ColorsFactory.GetDarkColor(channelColor);
            post.TextColor = ColorsFactory.GetTextColor(channelColor);
            post.IsBlocked = asset.IsBlocked;
            post.IsInfinite = asset.IsInfinite;
            post.LiveType = asset.LiveType;
            post.Likes = asset.LikesNumber;
            post.IsLiked = asset.IsLiked;
            // asset.Location is read directly, so every asset reaching this point carries a
            // Location.
            post.LocationData = new LocationData();
            post.LocationData.Latitude = asset.Location.Latitude;
            post.LocationData.Longitude = asset.Location.Longitude;
            post.LocationData.Altitude = asset.Location.Altitude;
            post.LocationData.PlaceName = asset.Location.Locality;
            post.ChannelName = channelName;
            post.IsLive = asset.IsLiveEvent;

            // A MultiNetworkPost with children takes the first child's user and refreshes its
            // network list. Every other post, including an empty MultiNetworkPost, gets a new User
            // copied from asset.User.
            if (post.GetType() == typeof(MultiNetworkPost) && ((MultiNetworkPost)post).Posts.Any())
            {
                post.User = ((MultiNetworkPost)post).Posts.FirstOrDefault().User;
                ((MultiNetworkPost)post).UpdateSocialNetworks();
            }
            else
            {
                post.User = new Bellalix.Models.Views.User();
                post.User.Id = asset.User.Id;
                post.User.Image = asset.User.Image;
                post.User.MainChannelId = asset.User.MainChannelId;
                post.User.Name = asset.User.Name;
            }

            // Only live posts whose asset has the exact runtime type BuzzAsset get PostUrl as
            // their link.
            if (post.IsLive && asset.GetType() == typeof(BuzzAsset))
            {
                post.Link = ((BuzzAsset)asset).PostUrl;
            }

            // Runs last, after SocialNetworkType has been set by the type-specific step.
            post.IsIdentityFound = this.IsIdentityFound(post);
        }

        private bool IsIdentityFound(PostBase post, string socialNetwork)
        {
            // The session is read without a null check. A null identity list counts as not linked.
            IList<Identity> identities = sessionManager.Session.Identities;

            if (identities != null)
            {
                // YouTube content is linked through the "Google" provider, so that name is
                // searched instead.
                socialNetwork = socialNetwork == "Youtube" ? "Google" : socialNetwork;

                // SingleOrDefault throws InvalidOperationException if two identities share the
                // same provider name.
                if (identities.SingleOrDefault(identity => identity.Provider == socialNetwork) != null)
                {
                    return true;
                }

                return false;
            }

            return false;            
        }

        private bool IsIdentityFound(PostBase post)
        {
            bool identityFound = false;

            // Only Facebook, Instagram, Twitter and Youtube are checked. Every other network
            // reports false.
            switch (post.SocialNetworkType)
            {
                case SocialNetworkType.Facebook:
                    identityFound = IsIdentityFound(post, "Facebook");
                    break;
                case SocialNetworkType.Instagram:
                    identityFound = IsIdentityFound(post, "Instagram");
                    break;
                case SocialNetworkType.Twitter:
                    identityFound = IsIdentityFound(post, "Twitter");
                    break;
                case SocialNetworkType.Youtube:
                    identityFound = IsIdentityFound(post, "Youtube");
                    break;
                default:
                    break;
            }

            return identityFound;
        }

        private void FillRssPost(RssPost rssPost, RssAsset asset)
        {
            // Writes into the Channel and Item objects the RssPost already holds. The publication
            // date is the asset's Time.
            rssPost.Channel.Title = asset.ChannelTitle;
            rssPost.Channel.Url = asset.ChannelUrl;
            rssPost.Channel.Description = asset.ChannelDescription;

            rssPost.Item.Title = asset.ItemTitle;
            rssPost.Item.Url = asset.ItemUrl;
            rssPost.Item.Description = asset.ItemDescription;
            rssPost.Item.PublicationDate = asset.Time;
        }

        private PostBase CheckBuzzAssets(BuzzAsset asset, string channelColor, string channelName)
        {
            PostBase buzzPost = null;
            // Branches are tried in order: image, then video, then audio. An asset without media
            // content, or with another media type, becomes a TextPost.
            if (asset.HasMediaContent && asset.MediaType == MediaType.Image)
            {
                // Exactly one image gives an ImagePost. Zero or several images go to CreateAlbum,
                // where zero produces an album with no children.
                if (asset.Images.Count == 1)
                {
                    buzzPost = new ImagePost();
                    ImageData image = CheckImageType(asset.Images.First());
                    ((ImagePost)buzzPost).Images.Add(image);
                }
                else
                {
                    buzzPost = CreateAlbum(asset, channelColor, channelName);
                }
            }
            else if (asset.HasMediaContent && asset.MediaType == MediaType.Video)
            {
                buzzPost = new VideoPost();

                ((VideoPostBase)buzzPost).StremUrl = asset.VideoUrl;
                ((VideoPostBase)buzzPost).VideoWidth = asset.Video.Width;
                ((VideoPostBase)buzzPost).VideoHeight = asset.Video.Height;

                // A Twitter video reported as 0x0 borrows the first image's size. Video 0x0 with
                // an image of 640x360 gives 640x360.
                if (((VideoPostBase)buzzPost).VideoWidth == 0 && ((VideoPostBase)buzzPost).VideoHeight == 0 && asset.GetType() == typeof(TwitterAsset))
                {
                    if (asset.Images.Count > 0)
                    {
                        ((VideoPostBase)buzzPost).VideoWidth = asset.Images[0].Width;
                        ((VideoPostBase)buzzPost).VideoHeight = asset.Images[0].Height;
                    }
                }

                // The first image becomes the video's preview image.
                if (asset.Images.Any())
                {
                    ImageData imageData = new ImageData
                    {
                        Height = asset.Images.First().Height,
                        Width = asset.Images.First().Width,
                        Url = asset.Images.First().Url
                    };

                    ((PostBase)buzzPost).ImageData = imageData;
                }
            }
            else if (asset.HasMediaContent && asset.MediaType == MediaType.Audio)
            {
                buzzPost = new AudioPost();
                ((AudioPost)buzzPost).Playlist = asset.PlayList;
                // Each playlist image URL becomes an ImageData holding only that URL.
                foreach (Bellalix.Models.Server.AudioAsset.AudioImageUrl imageUrlCollection in asset.PlayList.imagesUrl)
                {
                    ImageData imageData = new ImageData();
                    imageData.Url = imageUrlCollection.imageUrl;
                    ((AudioPost)buzzPost).ImageData.Add(imageData);
                }
            }
            else
            {
                buzzPost = new TextPost();
            }

            return buzzPost;
        }

        private ImageData CheckImageType(PostImage image)
        {
            ImageData imageData = new ImageData();
            imageData.Height = image.Height;
            imageData.Width = image.Width;
            imageData.Url = image.Url;

            // Only the three known shapes are copied. Any other Shape value leaves ImageData.Shape
            // at its default.
            if (image.Shape == ImageShape.Horizontal)
            {
                imageData.Shape = ImageShape.Horizontal;
            }

            if (image.Shape == ImageShape.Square)
            {
                imageData.Shape = ImageShape.Square;
            }

            if (image.Shape == ImageShape.Vertical)
            {
                imageData.Shape = ImageShape.Vertical;
            }

            return imageData;
        }

        private PostBase CheckVideoType(VideoAsset videoAsset)
        {
            PostBase videoPost;

            // A YouTube VideoType gives a YoutubeVideoPost; every other type gives a VideoPost.
            // Both use the asset Url as the stream.
            if (videoAsset.VideoType == VideoTypes.Youtube)
            {
                videoPost = new YoutubeVideoPost();
                ((VideoPostBase)videoPost).StremUrl = videoAsset.Url;
            }
            else
            {
                videoPost = new VideoPost();
                ((VideoPostBase)videoPost).StremUrl = videoAsset.Url;
            }

            if (videoAsset.Images.Any())
            {
                ImageData imageData = new ImageData();
                imageData.Height = videoAsset.Images.First().Height;
                imageData.Width = videoAsset.Images.First().Width;
                imageData.Url = videoAsset.Images.First().Url;

                ((PostBase)videoPost).ImageData = imageData;
            }

            ((PostBase)videoPost).Title = videoAsset.Title;

            return videoPost;
        }

        private void AssignBuzzIcon(PostBase post, BuzzAsset asset)
        {
            // Buzz types other than Facebook, Twitter and Instagram are tagged as native Mivalor
            // posts.
            switch (asset.BuzzType)
            {
                case BuzzTypes.Facebook:
                    post.SocialNetworkType = SocialNetworkType.Facebook;
                    break;
                case BuzzTypes.Twitter:
                    post.SocialNetworkType = SocialNetworkType.Twitter;
                    break;
                case BuzzTypes.Instagram:
                    post.SocialNetworkType = SocialNetworkType.Instagram;
                    break;
                default:
                    post.SocialNetworkType = SocialNetworkType.Mivalor;
                    break;
            }
        }

        private PostBase CreateMultinetworkPost(MultinetworkAsset multinetworkAsset, string color, string channelName)
        {
            MultiNetworkPostBase multinetworkPostBase = null;
            // Only these three multinetwork kinds produce a container.
            switch (multinetworkAsset.MultinetworkType)
            {
                case MultinetworkType.TopPost:
                    multinetworkPostBase = new TopPost();
                    // For example, a channel named "Sport" gives the title "Top posts by Sport".
                    multinetworkPostBase.Title = string.Format("Top posts by {0}", channelName);
                    break;
                case MultinetworkType.SocialNetworkPost:
                    multinetworkPostBase = new MultiNetworkPost();
                    break;
                case MultinetworkType.GroupStory:
                    multinetworkPostBase = new GroupStoryPost();
                    break;
            }

            foreach (AssetBase asset in multinetworkAsset.Assets.ToList())
            {
                // Children go back through the public Create, so nested multinetwork assets nest
                // again. Each child takes its editability from the group asset.
                PostBase post = this.Create(asset, color, channelName);
                if (post != null)
                {
                    post.IsEditable = multinetworkAsset.IsEditable;
                    multinetworkPostBase.Posts.Add(post);
                }
            }

            return multinetworkPostBase;
        }

        private PostBase CreateAlbum(AssetBase asset, string channelColor, string channelName)
        {
            // Each image becomes an ImagePost that is fully filled from the same parent asset, so
            // all of them share its Id, user and colours. The album itself is filled afterwards by
            // the caller's FillPost.
            MultiNetworkPost album = new MultiNetworkPost();

            foreach (PostImage postImage in asset.Images)
            {
                ImageData image = CheckImageType(postImage);

                ImagePost imagePost = new ImagePost();
                imagePost.Images.Add(image);
                album.Posts.Add(imagePost);
                imagePost.Time = asset.Time;
                this.FillPost(imagePost, asset, channelColor, channelName);
            }

            return album;
        }
    }
}
