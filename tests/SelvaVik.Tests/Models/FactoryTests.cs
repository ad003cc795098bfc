/*
 * Checks the factories registered by UtilsContainer: IChannelFactory in both directions, an
 * IStoryFactory round trip, and IAudioPlaylistFactory turning asset types into playlist models.
 * Colour conversion in the channel factory depends on the XML colours that UtilsContainer.Start
 * loads into the parser. Each test takes a new kernel from Start, so results do not leak between
 * tests.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Bellalix.Models.Channels;
using Bellalix.Models.Server.AudioAsset;
using Bellalix.Models.Server.AudioAsset.Music;
using Bellalix.Models.Server.AudioAsset.Podcast;
using Bellalix.Models.Server.AudioAsset.Radio;
using Bellalix.Models.Server.Channels;
using Bellalix.Utils.Factories;
using Bellalix.Utils.Factories.Music;
using Ninject;
using Xunit;

namespace SelvaVik.Tests.Models
{
    [Collection("Resolver")]
    public class FactoryTests
    {
        /// <summary>
        /// The table of flags per subscription: Owned makes the channel mine and the profile,
        /// Subscribed makes it mine only, Following only sets IsFollowing, and None sets nothing.
        /// </summary>
        [Theory]
        [InlineData(SubscriptionType.Owned, true, true, false)]
        [InlineData(SubscriptionType.Subscribed, true, false, false)]
        [InlineData(SubscriptionType.Following, false, false, true)]
        [InlineData(SubscriptionType.None, false, false, false)]
        public void ChannelFromServerFollowsItsSubscription(SubscriptionType subscription, bool mine, bool profile, bool following)
        {
            var factory = UtilsContainer.Start().Get<IChannelFactory>();
            var data = new ChannelData
            {
                Id = 12,
                Name = "Jazz",
                BackgroundColor = "#4a90e2",
                SubscriptionType = subscription,
                Packages = new List<TierType> { TierType.Premium },
                User = new UserData { Name = "Ana" },
                SocialNetworks = new List<SocialNetwork> { new SocialNetwork { Id = "tw", Type = SocialNetworkTypes.Twitter } }
            };

            var channel = factory.Create(data);

            // The numeric server id 12 becomes the string "12".
            Assert.Equal("12", channel.Id);
            // The background hex is turned into a colour name through the parser, so "#4a90e2"
            // reads back as "Blue".
            Assert.Equal("Blue", channel.Color);
            Assert.Equal("Ana", channel.OwnerName);
            Assert.Equal(new[] { mine, profile, following }, new[] { channel.IsMyChannel, channel.IsProfileChannel, channel.IsFollowing });
            Assert.Equal("tw", channel.SocialNetworks.Single().Id);
            Assert.Contains(TierType.Premium, channel.PackagesIDs);
        }

        /// <summary>
        /// The reverse direction parses the string id and maps a null id to 0. It turns the colour
        /// name back into hex, with an unknown name falling back to the first colour's "#E4002B".
        /// </summary>
        [Theory]
        [InlineData("34", "Blue", 34, "#4A90E2")]
        [InlineData(null, "NoSuchColour", 0, "#E4002B")]
        public void ChannelToServerCarriesIdAndColourHex(string id, string colour, int serverId, string hex)
        {
            var factory = UtilsContainer.Start().Get<IChannelFactory>();
            var channel = new Channel { Id = id, Name = "Mine", Color = colour, OwnerName = "Ana", IsProfileChannel = true };

            var data = factory.Create(channel);

            Assert.Equal(serverId, data.Id);
            Assert.Equal(hex, data.BackgroundColor);
            // IsProfileChannel on the model is what sets MainChannel on the server data.
            Assert.True(data.MainChannel);
            Assert.Equal("Ana", data.User.Name);
            // A channel with no social networks still produces an empty list rather than null.
            Assert.Empty(data.SocialNetworks);
        }

        [Fact]
        public void StoryRoundTripsThroughServerData()
        {
            var factory = UtilsContainer.Start().Get<IStoryFactory>();
            var data = new ChannelData
            {
                Id = 5,
                Name = "Trip",
                ImageUrl = "trip.jpg",
                CoverImageUrl = "cover.jpg",
                WriteAccess = AccessType.Public,
                User = new UserData { MainChannelId = 9, ImageUrl = "me.jpg" }
            };

            var story = factory.Create(data);
            var back = factory.Create(story);

            Assert.Equal(MicroformatType.Story, story.MicroformatType);
            // MainChannelId and MainChannelImage are taken from the nested User data (9 and
            // "me.jpg"), not from the channel itself.
            Assert.Equal(new[] { "5", "9", "me.jpg" }, new[] { story.Id, story.MainChannelId, story.MainChannelImage });
            Assert.Equal(AccessType.Public, story.WriteAcces);
            // Converting back parses the story's string id "5" to the number 5 and carries both
            // image URLs over.
            Assert.Equal(5, back.Id);
            Assert.Equal(new[] { "trip.jpg", "cover.jpg" }, new[] { back.ImageUrl, back.CoverImageUrl });
        }

        /// <summary>
        /// Each row holds the asset, the expected model type, its id as a long and the expected
        /// item count.
        /// </summary>
        public static IEnumerable<object[]> AudioAssets()
        {
            var playlist = new PlaylistAsset { Id = "3", Title = "Hits" };
            playlist.Images.Add(new PostImage { Url = "p.jpg", Width = 100, Height = 100 });
            playlist.Assets.Add(new TrackAsset { Id = "31", Content = "Song", ArtistName = "Band", Available = true, Order = 1 });
            yield return new object[] { playlist, typeof(Playlist), 3L, 1 };

            var podcast = new PodcastAsset { Id = "4", Title = "Talk" };
            podcast.Assets.Add(new MivalorAsset { Id = "41", Content = "Episode" });
            // The second episode's id does not parse as a number, and the expected count stays 1,
            // so that item is left out.
            podcast.Assets.Add(new MivalorAsset { Id = "not-a-number" });
            yield return new object[] { podcast, typeof(Podcast), 4L, 1 };

            // A radio asset's id comes from RadioId, and the RadioList holds one entry for it.
            yield return new object[] { new RadioAsset { RadioId = "8", Title = "Radio Uno" }, typeof(RadioList), 8L, 1 };
        }

        [Theory]
        [MemberData(nameof(AudioAssets))]
        public void AudioPlaylistFollowsTheAssetType(AssetBase asset, Type playlistType, long id, int count)
        {
            var playlist = UtilsContainer.Start().Get<IAudioPlaylistFactory>().Create(asset);

            Assert.IsType(playlistType, playlist);
            Assert.Equal(count, playlist.Count());
            // The expected type picks the cast used to read each model's own id field.
            Assert.Equal(id, playlistType == typeof(Playlist) ? ((Playlist)playlist).id
                : playlistType == typeof(Podcast) ? ((Podcast)playlist).id : ((RadioList)playlist).id);
        }
    }
}
