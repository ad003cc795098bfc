using System;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using Android.Support.V7.Widget;
using Android.Views;
using Bellalix.Services.Droid.AudioPlayerServices;
using Bellalix.Services.Player;
using Bellalix.Services.Player.Droid;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using XLabs.Ioc;

namespace SelvaVik.Tests.Jobs.Music
{
    // The catalogue's demo listener on the phone, the audio player the app plays through, and the backend as the listener sees it.
    internal static class Listening
    {
        public static AudioPlayer Player
        {
            get { return (AudioPlayer)((AudioPlayerRegistrationManager)Resolver.Resolve<IAudioPlayerRegistrationManager>()).AudioPlayer(); }
        }

        /// <summary>Follows the channels through the backend's API, then signs in on the phone: Main shows Discovery.</summary>
        public static void SignIn(this AppOnPhone app, params int[] follow)
        {
            app.SignIn("demo@mail.example", "demopassword", follow);
        }

        public static void SignIn(this AppOnPhone app, string email, string password, params int[] follow)
        {
            var token = app.Token(email, password);
            foreach (var channel in follow)
            {
                app.Call(HttpMethod.Post, "api/channel/" + channel + "/subscription", token);
            }
            app.WaitFor("loginButton");
            app.Device.Tap("loginButton");
            app.Device.Tap("emailIcon");
            app.Device.Type("editTextEmail", email);
            app.Device.Type("editTextPassword", password);
            app.Device.Tap("OnBoardButton");
            app.WaitFor("bottom_navigation");
        }

        /// <summary>Favorites row n, its timeline, then the track list of its playlist or podcast post.</summary>
        public static void OpenTrackList(this AppOnPhone app, int favorite)
        {
            app.Device.Tap("action_favorites");
            app.Device.TapItem("recyclerView", favorite);
            app.WaitFor("viewListIcon");
            app.Device.Tap("viewListIcon");
            app.WaitFor("playlistHeader");
        }

        /// <summary>The list of the track list screen.</summary>
        public static RecyclerView Tracks(this AppOnPhone app)
        {
            return ((ViewGroup)app.Device.Find("playlistHeader").Parent).Descendants().OfType<RecyclerView>().First();
        }

        /// <summary>Taps track n.</summary>
        public static void Play(this AppOnPhone app, int track)
        {
            var row = app.Tracks().FindViewHolderForAdapterPosition(track).ItemView;
            row.FindViewById(Android.Host.AppResources.GetValue("Id", "card")).PerformClick();
            app.Device.WaitIdle();
        }

        /// <summary>Taps the view with that id in row n of the track list.</summary>
        public static void TapInTrack(this AppOnPhone app, int track, string id)
        {
            app.Tracks().FindViewHolderForAdapterPosition(track).ItemView.FindViewById(Android.Host.AppResources.GetValue("Id", id)).PerformClick();
            app.Device.WaitIdle();
        }

        public static void WaitUntil(this AppOnPhone app, Func<bool> condition)
        {
            var end = DateTime.UtcNow + app.Device.Timeout;
            while (!condition() && DateTime.UtcNow < end)
            {
                app.Device.WaitIdle();
            }
        }

        /// <summary>The id of the listener's own playlist with that name, as the backend lists the listener's channels.</summary>
        public static string MyPlaylist(this AppOnPhone app, string name)
        {
            return (string)app.Call(HttpMethod.Get, "api/channel/User", app.Token("demo@mail.example", "demopassword")).First(c => (string)c["Name"] == name)["Id"];
        }

        /// <summary>The tracks of a playlist in the order the backend keeps them.</summary>
        public static int[] TrackIds(this AppOnPhone app, string playlist)
        {
            var content = app.Call(HttpMethod.Get, "api/channel/" + playlist + "/Content", app.Token("demo@mail.example", "demopassword"));
            return content[0]["PlaylistInfo"]["Tracks"].Select(t => (int)t["Id"]).ToArray();
        }

        public static string Token(this AppOnPhone app, string email, string password)
        {
            return (string)app.Call(HttpMethod.Post, "oauth/token", null, new { username = email, password = password })["AccessToken"];
        }
    }

    // Stops the player when a test ends: its clock would otherwise keep the next app on the phone busy.
    internal sealed class Silence : IDisposable
    {
        public void Dispose()
        {
            Listening.Player.Stop();
        }
    }
}
