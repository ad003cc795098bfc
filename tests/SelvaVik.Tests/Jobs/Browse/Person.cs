using System;
using System.Linq;
using System.Net.Http;
using System.Text;
using Android.Host;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using Newtonsoft.Json.Linq;

namespace SelvaVik.Tests.Jobs.Browse
{
    // A person with a confirmed SelvaVik account (made through the backend's API) using the app on the phone.
    public sealed class Person
    {
        private string token;

        public Person(AppOnPhone app)
        {
            App = app;
            // A random address, so every Person is a new account on the same backend.
            Email = "p" + Guid.NewGuid().ToString("N").Substring(0, 8) + "@mail.example";
            // Unsigned, because no token can exist before the account does.
            var created = Call(HttpMethod.Post, "api/account/create?CreateProfileChannel=true", new JObject { ["Username"] = Email, ["Email"] = Email, ["FullName"] = Email, ["Password"] = "password1", ["CountryCode"] = "TN" }, false);
            Id = (int)created["Data"]["Id"];
            var link = app.Backend.CodeFor(Email);
            // The link ends in a base64url code, so '-' and '_' turn back into '+' and '/'.
            var code = link.Substring(link.LastIndexOf('/') + 1).Replace('-', '+').Replace('_', '/');
            // Padded to a multiple of 4: a length of 22 gets (4 - 2) % 4 = 2 '=', and 24 gets
            // none. The decoded text is a JSON string, so its quotes are trimmed.
            code = Encoding.UTF8.GetString(Convert.FromBase64String(code.PadRight(code.Length + (4 - code.Length % 4) % 4, '='))).Trim('"');
            Call(HttpMethod.Get, "api/Account/ConfirmEmail?info.code=" + Uri.EscapeDataString(code), null, false);
        }

        public AppOnPhone App { get; }

        public string Email { get; }

        public int Id { get; }

        /// <summary>Signs in with e-mail and password and closes the welcome message (a first sign-in): Main shows Discovery.</summary>
        public Person SignIn()
        {
            var device = App.Device;
            App.WaitFor("loginButton");
            device.Tap("loginButton");
            device.Tap("emailIcon");
            device.Type("editTextEmail", Email);
            device.Type("editTextPassword", "password1");
            device.Tap("OnBoardButton");
            App.WaitFor("discoveryItemRecyclerView");
            // The welcome message shows only on a first sign-in, and button1 closes it.
            if (device.Find("button1") != null)
            {
                device.Tap("button1");
            }
            return this;
        }

        /// <summary>Calls the backend, as this person (signed in with the password grant) or as nobody.</summary>
        public JObject Call(HttpMethod method, string path, JObject body, bool signedIn = true)
        {
            using (var http = new HttpClient { BaseAddress = App.Backend.BaseUrl })
            {
                var request = new HttpRequestMessage(method, path);
                if (body != null)
                {
                    request.Content = new StringContent(body.ToString(), Encoding.UTF8, "application/json");
                }
                if (signedIn)
                {
                    // Fetched once per Person and reused for every later call.
                    token = token ?? Token(http);
                    request.Headers.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", token);
                }
                var answer = http.SendAsync(request).Result.Content.ReadAsStringAsync().Result;
                // Answers the whole envelope, Error included, not just Data.
                return JObject.Parse(answer);
            }
        }

        /// <summary>Puts an image post on this person's own channel, as the app's uploader does (at a place, if given); answers the post id.</summary>
        public string AddPost(string title, double? latitude = null, double? longitude = null)
        {
            var channel = (string)Call(HttpMethod.Get, "api/channel/mainChannel", null)["Data"]["Id"];
            using (var http = new HttpClient { BaseAddress = App.Backend.BaseUrl })
            {
                var form = new MultipartFormDataContent { { new ByteArrayContent(Encoding.UTF8.GetBytes("stand-in image")), "file", "post.jpg" } };
                var request = new HttpRequestMessage(HttpMethod.Post, "api/channelcontent/" + channel + "/image?title=" + Uri.EscapeDataString(title) + "&description=" + Uri.EscapeDataString(title)) { Content = form };
                // Shares the cached token with Call.
                request.Headers.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", token ?? (token = Token(http)));
                if (latitude != null)
                {
                    // Invariant culture keeps '.' as the decimal point whatever the machine's
                    // culture. Longitude must come with latitude; a null one throws at .Value.
                    request.Headers.Add("X-Latitude", latitude.Value.ToString(System.Globalization.CultureInfo.InvariantCulture));
                    request.Headers.Add("X-Longitude", longitude.Value.ToString(System.Globalization.CultureInfo.InvariantCulture));
                }
                return (string)JObject.Parse(http.SendAsync(request).Result.Content.ReadAsStringAsync().Result)["Data"]["Id"];
            }
        }

        /// <summary>The texts of the visible views with that id, top to bottom.</summary>
        public string[] Texts(string id)
        {
            // Turns the id name into the resource number the views carry.
            var value = AppResources.GetValue("Id", id);
            return Shell.Windows.Last().Descendants().Where(v => v.Id == value && v.IsShown).OfType<TextView>().Select(v => v.Text).ToArray();
        }

        /// <summary>The timeline's post list (the header is row 0).</summary>
        public RecyclerView Posts
        {
            get { return (RecyclerView)((ViewGroup)App.Device.Find("swipeContainer")).GetChildAt(0); }
        }

        /// <summary>The row of the timeline that shows the text itself (not in a carousel of the row), or -1.</summary>
        public int PostRow(string text)
        {
            var rows = Posts.GetAdapter().ItemCount;
            // Rows that have no view holder count as not found, and -1 is the default. The parent
            // check leaves out texts inside a nested list of the row.
            return Enumerable.Range(0, rows).FirstOrDefault(n => Posts.FindViewHolderForAdapterPosition(n)?.ItemView.Descendants().OfType<TextView>().Any(v => v.IsShown && v.Text == text && List(v) == Posts) == true, -1);
        }

        private static RecyclerView List(View view)
        {
            var parent = view.Parent as View;
            // The nearest RecyclerView above the view, or null when there is none.
            return parent == null ? null : parent as RecyclerView ?? List(parent);
        }

        /// <summary>Taps row n of the timeline's post list (or the view with that id in the row).</summary>
        public void TapPost(int n, string id = null)
        {
            var row = Posts.FindViewHolderForAdapterPosition(n).ItemView;
            // Without an id, this taps the row's first clickable view, or the row itself. With an
            // id, First throws when the row has no such view.
            var view = id == null ? row.Descendants().FirstOrDefault(v => v.HasOnClickListeners) ?? row : row.Descendants().First(v => v.Id == AppResources.GetValue("Id", id));
            view.PerformClick();
            App.Device.WaitIdle();
        }

        private string Token(HttpClient http)
        {
            var body = new StringContent(new JObject { ["username"] = Email, ["password"] = "password1" }.ToString(), Encoding.UTF8, "application/json");
            // The token endpoint takes username and password as JSON and answers inside the Data
            // envelope.
            var answer = JObject.Parse(http.PostAsync("oauth/token", body).Result.Content.ReadAsStringAsync().Result);
            return (string)answer["Data"]["AccessToken"];
        }
    }
}
