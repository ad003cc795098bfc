/*
 * Drives the Android AudioPlayer against a FakeBackend that gives every request the same status
 * and body. It checks which stream URLs the player asks for, how Next, Prev, Repeat and Shuffle
 * move through a list, and that a failed stream request raises OnTrackError. Each test starts its
 * own backend, points the services container at it, creates a player and calls OnCreate before
 * sending any command. Step waits for each asynchronous command to settle, so every assertion runs
 * only after the player has either become ready or stopped.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Bellalix.Models.Server.AudioAsset;
using Bellalix.Models.Server.AudioAsset.Music;
using Bellalix.Models.Server.AudioAsset.Podcast;
using Bellalix.Models.Server.AudioAsset.Radio;
using Bellalix.Services.Droid.AudioPlayerServices;
using SelvaVik.Tests.Services;
using Xunit;

namespace SelvaVik.Tests.Droid
{
    /// <summary>
    /// Tests in one xUnit collection never run in parallel with each other, and StartPlayer calls
    /// the static ServicesContainer.Start with each test's own backend address.
    /// </summary>
    [Collection("Resolver")]
    public class AudioPlayerTests
    {
        /// <summary>
        /// The answer the backend gives to every stream request here: a valid Error block, with the
        /// stream URL in Data.
        /// </summary>
        private const string StreamAnswer = "{\"Error\":{\"IsValid\":true},\"Data\":\"http://media.example/stream\"}";

        /// <summary>
        /// Only track requests carry the bitrate filter; radio and episode URLs are the same at
        /// either bitrate. Each case plays position 0 of a two-item list, so exactly one request,
        /// for item 11, is expected.
        /// </summary>
        [Theory]
        [InlineData("track", "96", "/api/Music/Track/11/Url?filter.bitrate=96")]
        [InlineData("track", "256", "/api/Music/Track/11/Url?filter.bitrate=256")]
        [InlineData("radio", "96", "/api/Radio/11/Url")]
        [InlineData("episode", "96", "/api/Podcast/Episode/11/Url")]
        public async Task PlayingAnItemAsksTheServerForItsStream(string kind, string bitRate, string expectedRequest)
        {
            using (var backend = new FakeBackend(request => (200, StreamAnswer)))
            {
                var player = StartPlayer(backend);
                player.SetBitRate(bitRate);
                // The cast gives the nested conditional one type, IAudioPlaylist, for all three
                // list classes.
                var playlist = kind == "track" ? Tracks(11, 12) : kind == "radio" ? (IAudioPlaylist)Radios(11, 12) : Episodes(11, 12);

                await Step(player, () => player.Play(playlist, 0));

                Assert.Equal(new[] { expectedRequest }, backend.Requests.Select(r => r.Path));
                Assert.True(player.IsPlaying());
                Assert.Equal(11, kind == "track" ? player.GetCurrentTrack().id : kind == "radio" ? player.GetCurrentRadio().id : player.GetCurrentEpisode().id);
            }
        }

        /// <summary>
        /// With tracks 10, 11 and 12: from 0 without repeat, three Nexts give 1, then 2, then a
        /// stop past the end. Prev at 0 stays on 0. With repeat on, Next from 2 wraps to 0, and two
        /// Prevs wrap back to 2 and then 1.
        /// </summary>
        [Theory]
        [InlineData(false, 0, "NNN", "1,2,stop")]
        [InlineData(false, 0, "P", "0")]
        [InlineData(true, 2, "NPP", "0,2,1")]
        public async Task NextAndPreviousFollowTheListAndRepeatLoopsIt(bool repeat, int start, string presses, string expected)
        {
            using (var backend = new FakeBackend(request => (200, StreamAnswer)))
            {
                var player = StartPlayer(backend);
                player.Repeat(repeat);
                await Step(player, () => player.Play(Tracks(10, 11, 12), start));

                var positions = new List<string>();
                foreach (var press in presses)
                {
                    // The cast to Action lets the conditional choose between the two method
                    // groups.
                    positions.Add(await Step(player, press == 'N' ? (Action)player.Next : player.Prev));
                }

                Assert.Equal(expected, string.Join(",", positions));
                // Only the first request is checked: it is for the start track, 10 + start, at 96,
                // since SetBitRate is never called here.
                Assert.Equal("/api/Music/Track/" + (10 + start) + "/Url?filter.bitrate=96", backend.Requests[0].Path);
            }
        }

        [Fact]
        public async Task ShuffleKeepsTheCurrentTrackPlaysEachOtherOnceAndUnshuffleGoesBackToTheList()
        {
            using (var backend = new FakeBackend(request => (200, StreamAnswer)))
            {
                var player = StartPlayer(backend);
                await Step(player, () => player.Play(Tracks(10, 11, 12, 13, 14), 2));

                // Shuffling after starting at position 2 must leave the current track at its index
                // in the original list.
                player.Shuffle(true);
                Assert.Equal(2, player.GetOriginalTrackPosition());
                var shuffled = new List<string>();
                // The four Nexts must each visit one of the other four positions once, in any
                // order. Sorting them as strings works because all the positions are single
                // digits.
                for (var i = 0; i < 4; i++)
                {
                    shuffled.Add(await Step(player, player.Next));
                }
                Assert.Equal(new[] { "0", "1", "3", "4" }, shuffled.OrderBy(p => p));
                Assert.Equal("stop", await Step(player, player.Next));

                // Play restarts at position 1 while shuffle is still on; turning shuffle off makes
                // Next follow list order, to 2.
                await Step(player, () => player.Play(Tracks(10, 11, 12, 13, 14), 1));
                player.Shuffle(false);
                Assert.Equal("2", await Step(player, player.Next));
            }
        }

        [Fact]
        public async Task AStreamTheServerDoesNotGiveIsATrackError()
        {
            using (var backend = new FakeBackend(request => (500, "down")))
            {
                var player = StartPlayer(backend);
                var error = new TaskCompletionSource<bool>();
                player.OnTrackError += (sender, e) => error.TrySetResult(true);

                // Play is called directly, and the test waits up to 10 seconds for OnTrackError
                // rather than for a ready or stopped state.
                player.Play(Tracks(10), 0);

                Assert.True(await Task.WhenAny(error.Task, Task.Delay(10000)) == error.Task);
                Assert.False(player.IsPlaying());
            }
        }

        private static AudioPlayer StartPlayer(FakeBackend backend)
        {
            // The backend address is passed without its trailing slash; the expected request paths
            // all begin with '/'.
            ServicesContainer.Start(backend.Url.TrimEnd('/'));
            var player = new AudioPlayer();
            player.OnCreate();
            return player;
        }

        // Runs a player command and waits until it plays (the original list position) or stops ("stop").
        private static async Task<string> Step(AudioPlayer player, Action command)
        {
            // Both handlers may fire for one command; TrySetResult keeps the first result and
            // ignores the rest.
            var done = new TaskCompletionSource<string>();
            EventHandler ready = (sender, e) => done.TrySetResult(player.GetOriginalTrackPosition().ToString());
            EventHandler status = (sender, e) =>
            {
                // StatusChanged is raised for other states too; only the stopped state ends the
                // step.
                if (player.MediaPlayerState == AudioPlayer.StateStopped)
                {
                    done.TrySetResult("stop");
                }
            };
            // The handlers are attached before the command runs, so an event raised during the
            // command itself is not missed.
            player.OnReadyToPlay += ready;
            player.StatusChanged += status;
            command();
            var finished = await Task.WhenAny(done.Task, Task.Delay(10000));
            // They are detached so that handlers do not pile up across the several Steps a test
            // runs on one player.
            player.OnReadyToPlay -= ready;
            player.StatusChanged -= status;
            Assert.True(finished == done.Task, "the player neither played nor stopped");
            // Reading Result does not block here: the assertion above has shown that done.Task
            // completed.
            return done.Task.Result;
        }

        /// <summary>
        /// Each list gets a fixed id and named items; the assertions only use the item ids.
        /// </summary>
        private static Playlist Tracks(params long[] ids)
        {
            return new Playlist { id = 1, tracks = ids.Select(id => new Track { id = id, name = "track " + id }).ToList() };
        }

        private static RadioList Radios(params long[] ids)
        {
            return new RadioList { id = 2, radios = ids.Select(id => new Radio { id = id, name = "radio " + id }).ToList() };
        }

        private static Podcast Episodes(params long[] ids)
        {
            return new Podcast { id = 3, Episodes = ids.Select(id => new PodcastEpisode { id = id, name = "episode " + id }).ToList() };
        }
    }
}
