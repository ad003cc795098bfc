using System;
using System.Net.Http;
using Android.Views;
using Android.Widget;
using Bellalix.Services.Droid.AudioPlayerServices;
using Bellalix.Utils.Tools;
using Mivalor.Droid;
using Xunit;
using XLabs.Ioc;
using static SelvaVik.Tests.Jobs.Music.Listening;

namespace SelvaVik.Tests.Jobs.Music
{
    [Collection("Resolver")]
    public class PlaybackTests
    {
        [Fact]
        public void AnEpisodePickedFromAPodcastFoundInDiscoveryPlaysInTheMiniPlayer()
        {
            using (var app = new AppOnPhone())
            using (new Silence())
            {
                app.SignIn();
                app.Device.Tap("filterPodcastButton");
                app.Device.TapItem("discoveryItemRecyclerView", 0);
                app.WaitFor("viewListIcon");
                app.Device.Tap("viewListIcon");
                app.WaitFor("playlistHeader");

                app.Play(1);
                app.WaitUntil(() => Player.IsPlaying());

                Assert.NotNull(app.Device.Find("viewplayerminilayout"));
                Assert.Equal("Streams and codecs", Player.GetCurrentEpisode().name);
                Assert.Equal(app.Backend.BaseUrl + "stream/episode/3012", DataSource());
            }
        }

        [Fact]
        public void ARadioPostPlaysItsStation()
        {
            using (var app = new AppOnPhone())
            using (new Silence())
            {
                app.SignIn(1361);
                app.Device.Tap("action_favorites");
                app.Device.TapItem("recyclerView", 0);
                app.WaitFor("idNumberTextview");
                ((View)app.Device.Find("idNumberTextview").Parent).PerformClick();
                app.WaitUntil(() => Player.IsPlaying());

                Assert.NotNull(app.Device.Find("viewplayerminilayout"));
                Assert.Equal(app.Backend.BaseUrl + "stream/radio/202", DataSource());
            }
        }

        [Theory]
        [InlineData(false, null)]
        [InlineData(true, "DifferentTier")]
        public void TracksOfAPackageTheListenerLacksStayLocked(bool phoneConfirmed, string alert)
        {
            using (var app = new AppOnPhone())
            {
                if (phoneConfirmed)
                {
                    var token = app.Token("demo@mail.example", "demopassword");
                    app.Call(HttpMethod.Put, "api/account/ChangePhoneNumber", token, new { phoneNumber = "21621234567" });
                    app.Call(HttpMethod.Put, "api/account/ConfirmPhoneNumber", token, new { code = app.Backend.CodeFor("21621234567") });
                }
                app.SignIn(1380);
                app.OpenTrackList(0);

                app.Play(1);

                Assert.Equal(AudioPlayer.StateStopped, Player.MediaPlayerState);
                if (alert == null)
                {
                    Assert.NotNull(app.Device.Find("phone_number_edit_text_id"));
                }
                else
                {
                    Assert.Equal(Resolver.Resolve<ILocalize>().GetString(alert), app.Text("message"));
                }
            }
        }

        [Fact]
        public void ThePlayerPausesSkipsSeeksAndFollowsTheLyrics()
        {
            using (var app = new AppOnPhone())
            using (new Silence())
            {
                app.SignIn(1381);
                app.OpenTrackList(0);
                app.Play(0);
                app.WaitUntil(() => Player.IsPlaying());

                app.Device.Tap("viewplayerminilayout");
                Assert.Equal(AudioPlayer.StatePaused, Player.MediaPlayerState);
                app.Device.Tap("viewplayerminilayout");
                Assert.True(Player.IsPlaying());

                // Dragging the mini player up ends here; the stand-in lays no views out, so there is no drag to follow.
                DroidApplication.viewPlayer.ShowFullPlayer();
                app.WaitUntil(() => app.Text("viewplayerdescriptionlyrics") == "Lanterns in the alley");
                Assert.Equal("We dance till dawn", app.Text("viewplayerdescriptionlyricsnext"));

                app.Device.Tap("viewplayerfullnext");
                app.WaitUntil(() => Player.IsPlaying());
                Assert.Equal("Blue Note Carthage", app.Text("viewplayerfullsongname"));
                app.Device.Tap("viewplayerfullprev");
                app.WaitUntil(() => Player.IsPlaying());
                Assert.Equal("Medina Nights", app.Text("viewplayerfullsongname"));

                var seekBar = app.Device.Find<SeekBar>("seekBar1");
                seekBar.DispatchTouchEvent(new MotionEvent(MotionEventActions.Down, seekBar.Width / 2, 0));
                seekBar.DispatchTouchEvent(new MotionEvent(MotionEventActions.Up, seekBar.Width / 2, 0));
                Assert.InRange(Player.GetTrackCurrentTime(), 85000, 95000);

                app.Device.Tap("viewplayerfullplaypause");
                Assert.Equal(AudioPlayer.StatePaused, Player.MediaPlayerState);
            }
        }

        // What the app handed the media player to play (the stream URL the backend gave, or a file).
        internal static string DataSource()
        {
            var field = typeof(AudioPlayer).GetField("mediaPlayer", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
            return ((Android.Media.MediaPlayer)field.GetValue(Player)).DataSource;
        }
    }
}
