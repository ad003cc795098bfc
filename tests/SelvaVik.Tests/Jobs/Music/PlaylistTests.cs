/*
 * Playlist tests build or edit one of the demo listener's own playlists through the app's views,
 * then read it back from the backend with MyPlaylist and TrackIds, so each assertion checks the
 * stored order and not only what the screen shows.
 */
using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using Android.Views;
using Android.Widget;
using Newtonsoft.Json.Linq;
using XLabs.Platform.Services;
using Xunit;
using static SelvaVik.Tests.Jobs.Music.Listening;

namespace SelvaVik.Tests.Jobs.Music
{
    [Collection("Resolver")]
    public class PlaylistTests
    {
        [Fact]
        public void AddingATrackMakesANewPlaylistOfItThenFillsIt()
        {
            using (var app = new AppOnPhone())
            {
                app.SignIn(1381);
                app.OpenTrackList(0);

                // Row 1 of the followed channel's list is track 104; picker row 0 is the entry
                // that makes a new playlist, named in the dialog that follows.
                app.TapInTrack(1, "menuButton");
                app.Device.Tap("addButton");
                app.Device.TapItem("recyclerView", 0);
                app.Device.Type("editName", "Road trip");
                app.Device.Tap("okButton");
                app.WaitFor("playlistHeader");
                var playlist = app.MyPlaylist("Road trip");
                Assert.Equal(new[] { 104 }, app.TrackIds(playlist));

                app.TapInTrack(0, "menuButton");
                app.Device.Tap("addButton");
                // With the playlist now made, picker row 1 is that playlist, and the track is
                // appended after the first one.
                app.Device.TapItem("recyclerView", 1);
                app.WaitFor("playlistHeader");
                Assert.Equal(new[] { 104, 103 }, app.TrackIds(playlist));

                // Two Backs leave the track list and the timeline before switching to My channels.
                app.Device.Back();
                app.Device.Back();
                app.Device.Tap("action_mychannels");
                app.OpenMyPlaylist("Road trip");
                Assert.Equal("Road trip", app.Text("title_text_view_id"));
            }
        }

        [Fact]
        public void ReorderingAndRemovingTracksOfMyPlaylistIsSavedWhenDone()
        {
            using (var app = new AppOnPhone())
            using (new Silence())
            {
                var token = app.Token("demo@mail.example", "demopassword");
                // The playlist is built through the API with tracks in the order 102, 103, 104, so
                // the edits below start from a known order.
                var playlist = (string)app.Call(HttpMethod.Post, "api/music/playlist", token, new { name = "Road trip", color = "Blue" })["Id"];
                foreach (var track in new[] { 102, 103, 104 })
                {
                    app.Call(HttpMethod.Post, "api/music/track", token, new { playlistId = playlist, trackId = track.ToString() });
                }
                app.SignIn();
                app.Device.Tap("action_mychannels");
                app.OpenMyPlaylist("Road trip");
                app.Device.Tap("viewListIcon");
                app.WaitFor("playlistHeader");
                app.Play(2);
                app.WaitUntil(() => Player.IsPlaying());
                // Swiping the player away ends here (editing waits for it); the stand-in lays no views out to swipe.
                Mivalor.Droid.DroidApplication.viewPlayer.Dismiss();
                app.Device.WaitIdle();

                app.Device.Tap("editButton");
                // Tracing the expected result: moving row 0 to row 2 gives 103, 104, 102, and the
                // delete then leaves 103, 104.
                app.Device.Drag("recyclerView", 0, 2);
                app.Device.Tap("rubbish_image_view_id");
                app.Device.Tap("done_image_view_id");

                Assert.Equal(new[] { "Medina Nights", "Blue Note Carthage" }, app.Tracks().Descendants().Where(v => v.Id == Android.Host.AppResources.GetValue("Id", "songTitle")).Select(v => ((TextView)v).Text));
                Assert.Equal(new[] { 103, 104 }, app.TrackIds(playlist));

                // Row 1 is now track 104, so the current track must be the second title shown.
                app.Play(1);
                app.WaitUntil(() => Player.IsPlaying());
                Assert.Equal("Blue Note Carthage", Player.GetCurrentTrack().name);
            }
        }

        [Fact]
        public void APlaylistSwitchedOfflineIsDownloadedAndPlaysWithoutNetwork()
        {
            using (var app = new AppOnPhone())
            using (new Silence())
            {
                // Both channels are followed; row 1's list is opened and left first, and then row
                // 0's list is the one switched offline.
                app.SignIn(1381, 1370);
                app.OpenTrackList(1);
                app.Device.Back();
                app.Device.Back();
                app.OpenTrackList(0);

                app.Device.Tap("offlineSwitch");
                // Only shown offlineCheck views count, so hidden ticks of tracks not yet
                // downloaded are left out.
                Func<int> ticks = () => app.Tracks().Descendants().Count(v => v.Id == Android.Host.AppResources.GetValue("Id", "offlineCheck") && v.IsShown);
                app.WaitUntil(() => ticks() == 2);
                Assert.Equal(2, ticks());
                var files = System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments);
                // Each download is stored in the documents folder under its track id with the .hzl
                // extension.
                Assert.True(File.Exists(Path.Combine(files, "103.hzl")) && File.Exists(Path.Combine(files, "104.hzl")));

                // The finally restores WiFi even when an assertion throws, so a later test does
                // not start without a network.
                Network.SetStatus(NetworkStatus.NotReachable);
                try
                {
                    app.Play(0);
                    app.WaitUntil(() => Player.IsPlaying());
                    Assert.Equal("Medina Nights", Player.GetCurrentTrack().name);
                    // Offline, the media player's data source must be an existing local file
                    // rather than a stream URL.
                    Assert.True(File.Exists(PlaybackTests.DataSource()));
                }
                finally
                {
                    Network.SetStatus(NetworkStatus.ReachableViaWiFiNetwork);
                }
            }
        }
    }
}
