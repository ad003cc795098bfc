/*
 * Checks three model behaviours. Cloning a Playlist, a RadioList or a Channel yields lists that
 * can be cleared without touching the source. A DataStorage can be rebuilt from a RawDataStorage
 * of ids after a JSON round trip plus a cache of live channels. MyChannels keeps one entry per id
 * through add, reorder and remove. Each test builds its own objects, so nothing is shared between
 * them or with the container-based tests.
 */
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using Bellalix.Models.Channels;
using Bellalix.Models.Server.AudioAsset;
using Bellalix.Models.Server.AudioAsset.Music;
using Bellalix.Models.Server.AudioAsset.Radio;
using Bellalix.Utils.Tools;
using Newtonsoft.Json;
using Xunit;

namespace SelvaVik.Tests.Models
{
    public class CloningAndStorageTests
    {
        [Fact]
        public void ClonesCopyTheListsNotShareThem()
        {
            var playlist = new Playlist { id = 1, name = "Hits" };
            playlist.tracks.Add(new Track { id = 10 });
            playlist.imagesUrl.Add(new AudioImageUrl { imageUrl = "a.jpg" });
            var radios = new RadioList { id = 2, name = "Radios" };
            radios.radios.Add(new Radio { id = 20 });
            var channel = new Channel { Id = "7", Name = "Mine" };
            channel.Assets.Add(new MivalorAsset { Id = "70" });

            // Playlist and RadioList go through the static CloneableOperations.Clone, while
            // Channel uses its own Clone method.
            var playlistClone = CloneableOperations.Clone(playlist);
            var radiosClone = CloneableOperations.Clone(radios);
            var channelClone = channel.Clone();
            playlistClone.tracks.Clear();
            radiosClone.radios.Clear();
            channelClone.Assets.Clear();

            // Assert.Equal on object arrays compares boxed values, so the ids are written as 1L
            // and 10L to match long fields; an int 1 is not equal to a boxed long 1. The clone's
            // imagesUrl was not cleared, so it must still carry "a.jpg".
            Assert.Equal(new object[] { 1L, "Hits", 10L, "a.jpg" }, new object[] { playlistClone.id, playlistClone.name, playlist.tracks.Single().id, playlistClone.imagesUrl.Single().imageUrl });
            Assert.Equal(20L, radios.radios.Single().id);
            Assert.Equal("70", channel.Assets.Single().Id);
            Assert.Equal("Mine", channelClone.Name);
        }

        [Fact]
        public void StorageIsRebuiltFromTheRawIds()
        {
            var storage = new DataStorage();
            var profile = new Channel { Id = "1", IsProfileChannel = true };
            storage.Profile = profile;
            storage.MyChannels = new[] { profile, new Channel { Id = "2" } };
            storage.TopChannels = new List<Channel> { new Channel { Id = "3" } };
            storage.Magazines = new List<Channel>();
            storage.Stories = new List<Channel>();
            storage.SetCurrentChannel(storage.MyChannels.Last());
            // Only ids are kept in the raw form: the channel objects themselves must come back
            // from the cache handed to the rebuilding constructor.
            var raw = new RawDataStorage
            {
                Channels = storage.Channels.Keys.ToList(),
                MyChannels = storage.MyChannels.Select(c => c.Id).ToList(),
                TopChannels = storage.TopChannels.Select(c => c.Id).ToList(),
                Profile = storage.Profile.Id,
                CurrentChannel = storage.CurrentChannel().Id
            };
            // The cache holds every id except "3", so the top channel cannot be resolved when
            // rebuilding.
            var cached = new ConcurrentDictionary<string, Channel>(raw.Channels.Where(id => id != "3").ToDictionary(id => id, id => storage.Channels[id]));

            // The raw form goes through Newtonsoft serialization and back first, so the rebuild is
            // tested from what would actually be persisted.
            var rebuilt = new DataStorage(JsonConvert.DeserializeObject<RawDataStorage>(JsonConvert.SerializeObject(raw)), cached);

            Assert.Equal(new[] { "1", "2", "3" }, raw.Channels.OrderBy(id => id));
            Assert.Equal(new[] { "1", "2" }, rebuilt.MyChannels.Select(c => c.Id));
            // With "3" missing from the cache, TopChannels comes back empty instead of failing the
            // rebuild.
            Assert.Empty(rebuilt.TopChannels);
            // Assert.Same shows the rebuilt storage hands out the cached instance itself, not a
            // copy.
            Assert.Same(profile, rebuilt.Profile);
            Assert.Equal("2", rebuilt.CurrentChannel().Id);
            // FoundChannels is not part of RawDataStorage, so after a rebuild it starts empty.
            Assert.Empty(rebuilt.FoundChannels);
        }

        [Fact]
        public void MyChannelsAreAddedOnceRemovedAndReordered()
        {
            var storage = new DataStorage();
            foreach (var id in new[] { "a", "b", "c" })
            {
                storage.AddToMyChannels(new Channel { Id = id });
            }

            // A second channel with id "b" is a different instance, yet the list stays a, b, c, so
            // duplicates are detected by id.
            storage.AddToMyChannels(new Channel { Id = "b" });
            storage.ChangeOrder(0, 2);
            // Removal is also matched by id, since a fresh instance with Id "c" removes the stored
            // one.
            storage.RemoveFromMyChannels(new Channel { Id = "c" });

            Assert.Equal(new[] { "b", "a" }, storage.MyChannels.Select(c => c.Id));
            // Removing from MyChannels leaves the channel in the Channels map.
            Assert.True(storage.Channels.ContainsKey("c"));
            Assert.Null(storage.CurrentChannel());
        }
    }
}
