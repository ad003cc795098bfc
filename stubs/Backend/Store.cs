// Stand-in for the backend's storage: the catalogue loaded at start and the users, channels, posts, likes and views
// kept in memory, shaped into the JSON that the app's models (004) read.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace BackendStandIn
{
    public class User
    {
        public int Id;
        public string Username, Email, Password, FullName, CountryCode, PhoneNumber, NewPhoneNumber, PhoneCode, EmailCode, PendingPassword, DeviceId;
        public bool Confirmed, PhoneNumberConfirmed, TokenIssued;
        public List<JObject> Identities = new List<JObject>();
        public List<string> Packages = new List<string>();
        public List<int> Order = new List<int>();
        public List<int> Follows = new List<int>();
    }

    public class Chan
    {
        public int Id, Owner;
        public bool Main;
        public JObject Data = new JObject();
        public List<JObject> Posts = new List<JObject>();
        public List<int> Tracks = new List<int>();
        public HashSet<int> Followers = new HashSet<int>();
        public DateTime Updated = DateTime.UtcNow;
    }

    public partial class Backend
    {
        private const StringComparison NoCase = StringComparison.OrdinalIgnoreCase;

        // The values of Bellalix.Models.Channels.ChannelType in their order: the app sends channel types as these numbers.
        private static readonly string[] ChannelTypes =
        {
            "Channel", "Story", "Challenge", "Drop", "Playlist", "Radio", "Podcast", "Tunemoji", "All", "Any", "Unknown", "Music", "Social",
            "Multinetwork", "MivalorChannel", "MusicPlaylist", "music_hotspot"
        };

        // The values of Bellalix.Models.Server.Channels.SocialNetworkTypes in their order.
        private static readonly string[] SocialTypes = { "None", "Twitter", "Facebook", "Instagram", "Rss", "Youtube", "Mivalor", "Google", "GooglePlus" };

        // The ChannelData members a channel keeps as its owner (or the catalogue) gives them.
        private static readonly string[] Stored =
        {
            "Name", "Description", "ImageUrl", "BackgroundImageUrl", "BackgroundColor", "CoverImageUrl", "CoverVideoUrl", "Magazine", "Fun",
            "Latitude", "Longitude", "Altitude", "VisibilityOnDate", "ReadAccess", "WriteAccess", "Type", "Packages", "SocialNetworks"
        };

        private readonly Dictionary<int, User> users = new Dictionary<int, User>();
        private readonly Dictionary<int, Chan> channels = new Dictionary<int, Chan>();
        private readonly Dictionary<string, (int User, DateTime Expires)> accessTokens = new Dictionary<string, (int, DateTime)>();
        private readonly Dictionary<string, int> refreshTokens = new Dictionary<string, int>();
        private readonly HashSet<(int User, int Content)> likes = new HashSet<(int, int)>();
        private readonly Dictionary<int, int> views = new Dictionary<int, int>();
        private readonly List<(string What, DateTime When)> activity = new List<(string, DateTime)>();
        private readonly Dictionary<string, byte[]> offlineKeys = new Dictionary<string, byte[]>();
        private readonly Dictionary<int, (byte[] Data, string Type)> media = new Dictionary<int, (byte[], string)>();
        private readonly Random random = new Random();
        private JObject cat;
        private int nextId = 1;
        private int nextChannel = 1;

        private void Load(string json)
        {
            cat = JObject.Parse(json);
            nextChannel = Items("Channels").Select(c => (int)c["Id"]).DefaultIfEmpty(0).Max() + 1;
            foreach (var item in Items("Channels"))
            {
                var channel = new Chan { Id = (int)item["Id"], Data = item, Updated = (DateTime?)item["Updated"] ?? DateTime.UtcNow, Tracks = item["Tracks"]?.Values<int>().ToList() ?? new List<int>() };
                channels[channel.Id] = channel;
                AddAudioPost(channel);
                foreach (JObject post in item["Posts"] ?? new JArray())
                {
                    AddPost(channel, post);
                }
            }
            foreach (var item in Items("Users"))
            {
                var user = NewUser((string)item["Email"], (string)item["Email"], (string)item["FullName"], (string)item["CountryCode"]);
                user.Password = (string)item["Password"];
                user.Confirmed = true;
                user.Packages = item["Packages"]?.Values<string>().ToList() ?? new List<string>();
                NewChannel(user, new JObject { ["Name"] = FreeName(user.Email.Split('@')[0].ToLower()) }, true);
            }
        }

        private IEnumerable<JObject> Items(string name)
        {
            return (cat[name] as JArray ?? new JArray()).OfType<JObject>();
        }

        private JObject Item(string list, string key, string id)
        {
            return Items(list).FirstOrDefault(i => string.Equals((string)i[key], id, NoCase));
        }

        private User NewUser(string username, string email, string fullName, string country)
        {
            var user = new User { Id = nextId++, Username = username, Email = email, FullName = fullName, CountryCode = country };
            users[user.Id] = user;
            return user;
        }

        private Chan MainOf(User user)
        {
            return user == null ? null : channels.Values.FirstOrDefault(c => c.Owner == user.Id && c.Main);
        }

        private static string TypeName(JToken type)
        {
            return type?.Type == JTokenType.Integer && (int)type < ChannelTypes.Length && (int)type >= 0 ? ChannelTypes[(int)type] : type?.ToString();
        }

        private static string NetworkName(JToken type)
        {
            var name = type?.Type == JTokenType.Integer && (int)type < SocialTypes.Length ? SocialTypes[(int)type] : type?.ToString();
            return name != null && (name.Equals("Google", NoCase) || name.Equals("Android", NoCase)) ? "Youtube" : name;
        }

        private static bool IsType(Chan channel, params string[] names)
        {
            return names.Any(n => string.Equals(TypeName(channel.Data["Type"]), n, NoCase));
        }

        /// <summary>Whether a channel is of the type asked by a query (a ChannelType number or name; none, Any, Unknown or All match all).</summary>
        private static bool OfType(Chan channel, string query)
        {
            var name = int.TryParse(query, out var number) ? TypeName(number) : query;
            return name == null || name == "Any" || name == "Unknown" || name == "All" || IsType(channel, name);
        }

        private static string AudioKind(Chan channel)
        {
            return IsType(channel, "Music", "MusicPlaylist", "Playlist", "music_hotspot") ? "Music" : IsType(channel, "Radio") ? "Radio" : IsType(channel, "Podcast") ? "Podcast" : null;
        }

        private static IEnumerable<string> Strings(JToken list)
        {
            return (list as JArray ?? new JArray()).Select(t => t.ToString());
        }

        private int Followers(Chan channel)
        {
            return ((int?)channel.Data["Followers"] ?? 0) + channel.Followers.Count;
        }

        private int Activity(string what)
        {
            return activity.Count(a => a.What == what && a.When > DateTime.UtcNow.AddDays(-7));
        }

        private string Genre(Chan channel)
        {
            var item = channel.Data["Radio"] != null ? Item("Radios", "Id", (string)channel.Data["Radio"]) : channel.Data["Podcast"] != null ? Item("Podcasts", "Id", (string)channel.Data["Podcast"]) : channel.Data;
            return (string)item?["GenreId"];
        }

        private void Store(Chan channel, JToken body)
        {
            foreach (var key in Stored)
            {
                var value = (body as JObject)?.GetValue(key, NoCase);
                if (value != null)
                {
                    channel.Data[key] = value.DeepClone();
                }
            }
            channel.Updated = DateTime.UtcNow;
        }

        private JObject AddPost(Chan channel, JObject post)
        {
            post["Id"] = nextId++;
            post["ChannelType"] = post["ChannelType"] ?? "MivalorChannel";
            post["Created"] = post["Created"] ?? DateTime.UtcNow;
            channel.Posts.Add(post);
            return post;
        }

        private void AddAudioPost(Chan channel)
        {
            if (AudioKind(channel) != null)
            {
                AddPost(channel, new JObject { ["ChannelType"] = AudioKind(channel), ["ContentType"] = "Audio", ["Title"] = channel.Data["Name"], ["Created"] = channel.Updated });
            }
        }

        private (Chan Channel, JObject Post) FindPost(string id)
        {
            return channels.Values.SelectMany(c => c.Posts.Select(p => (c, p))).FirstOrDefault(x => (string)x.p["Id"] == id);
        }

        private JObject UserData(Chan channel)
        {
            users.TryGetValue(channel.Owner, out var owner);
            var main = MainOf(owner) ?? channel;
            return new JObject
            {
                ["AppId"] = 0, ["UserId"] = channel.Owner, ["MainChannelId"] = main.Id,
                ["Name"] = owner?.FullName ?? (string)channel.Data["Name"], ["ImageUrl"] = main.Data["ImageUrl"]
            };
        }

        private JObject ChannelJson(Chan channel, User user, bool withContent = false)
        {
            var json = new JObject { ["Id"] = channel.Id };
            foreach (var key in Stored.Where(k => channel.Data[k] != null))
            {
                json[key] = channel.Data[key].DeepClone();
            }
            json["MainChannel"] = channel.Main;
            json["IsEditable"] = user != null && channel.Owner == user.Id;
            json["Followers"] = Followers(channel);
            json["Updated"] = channel.Updated;
            json["Order"] = user == null ? 0 : MyChannels(user).IndexOf(channel);
            json["User"] = UserData(channel);
            var subscription = user == null ? null : channel.Owner == user.Id ? (channel.Main ? "Owned" : "Subscribed") : user.Follows.Contains(channel.Id) ? "Following" : null;
            if (subscription != null)
            {
                json["SubscriptionType"] = subscription;
            }
            if (withContent)
            {
                json["Content"] = new JArray(Content(channel, user, null, 20));
            }
            return json;
        }

        private List<Chan> MyChannels(User user)
        {
            var mine = channels.Values.Where(c => c.Owner == user.Id).OrderByDescending(c => c.Main).ThenBy(c => c.Id)
                .Concat(user.Follows.Where(channels.ContainsKey).Select(id => channels[id]));
            return mine.OrderBy(c => user.Order.Contains(c.Id) ? user.Order.IndexOf(c.Id) : int.MaxValue).ToList();
        }

        private IEnumerable<JObject> Content(Chan channel, User user, DateTime? end, int size)
        {
            return channel.Posts.Where(p => end == null || (DateTime)p["Created"] < end).OrderByDescending(p => (DateTime)p["Created"]).Take(size).Select(p => PostJson(channel, p, user));
        }

        private JObject PostJson(Chan channel, JObject post, User user)
        {
            var json = (JObject)post.DeepClone();
            var id = (int)post["Id"];
            json["TotalLikes"] = ((int?)post["TotalLikes"] ?? 0) + likes.Count(l => l.Content == id);
            json["TotalViews"] = ((int?)post["TotalViews"] ?? 0) + (views.TryGetValue(id, out var seen) ? seen : 0);
            json["Liked"] = user != null && likes.Contains((user.Id, id));
            json["User"] = UserData(channel);
            json["Image"] = json["Image"] ?? new JObject { ["Orientation"] = null };
            json["Video"] = json["Video"] ?? new JObject { ["ImageUrl"] = null };
            json["Content"] = json["Content"] ?? new JArray();
            var kind = (string)post["ChannelType"];
            if (kind == "Music")
            {
                json["PlaylistInfo"] = new JObject
                {
                    ["Id"] = channel.Id, ["Name"] = channel.Data["Name"], ["ImagesUrl"] = Images(channel.Data["ImageUrl"]), ["TracksCount"] = channel.Tracks.Count,
                    ["Tracks"] = new JArray(channel.Tracks.Select((t, i) => TrackInfo(Item("Tracks", "Id", t.ToString()), i + 1)).Where(t => t != null))
                };
            }
            else if (kind == "Radio")
            {
                var radio = Item("Radios", "Id", (string)channel.Data["Radio"]);
                json["RadioInfo"] = new JObject { ["Id"] = radio?["Id"], ["ImagesUrl"] = Images(radio?["Image"]) };
            }
            else if (kind == "Podcast")
            {
                var podcast = Item("Podcasts", "Id", (string)channel.Data["Podcast"]);
                json["PodcastInfo"] = new JObject
                {
                    ["Id"] = podcast?["Id"], ["Name"] = podcast?["Name"], ["Description"] = podcast?["Description"], ["ImagesUrl"] = Images(podcast?["Image"]),
                    ["Episodes"] = podcast?["Episodes"] ?? new JArray()
                };
            }
            return json;
        }

        private static JArray Images(JToken url)
        {
            return url == null || url.Type == JTokenType.Null ? new JArray() : new JArray(new JObject { ["ImageUrl"] = url, ["Size"] = null });
        }

        private static JObject TrackInfo(JObject track, int order)
        {
            return track == null ? null : new JObject
            {
                ["Id"] = track["Id"], ["Name"] = track["Name"], ["Order"] = order, ["ImagesUrl"] = Images(track["Image"]), ["ArtistId"] = track["ArtistId"],
                ["ArtistName"] = track["ArtistName"], ["GenreId"] = track["GenreId"], ["Available"] = true, ["LyricAvailable"] = track["Lyrics"] != null,
                ["ExternalId"] = track["Id"].ToString()
            };
        }

        // The service's own accounts, with which the app reads the feeds of the networks the user has not linked.
        private static JArray FakeIdentities(User user)
        {
            return new JArray(new[] { "Facebook", "Twitter", "Instagram" }.Where(p => !user.Identities.Any(i => (string)i["Provider"] == p))
                .Select(p => new JObject { ["Provider"] = p, ["ProviderKey"] = "selvavik", ["Username"] = "selvavik", ["Token"] = "stand-in-" + p.ToLower() + "-selvavik" }));
        }

        private JObject SessionJson(User user)
        {
            return new JObject
            {
                ["Id"] = user.Id, ["Username"] = user.Username, ["Email"] = user.Email, ["FullName"] = user.FullName, ["CountryCode"] = user.CountryCode,
                ["PhoneNumber"] = user.PhoneNumber, ["PhoneNumberConfirmed"] = user.PhoneNumberConfirmed, ["Identities"] = new JArray(user.Identities), ["FakeIdentities"] = FakeIdentities(user),
                ["Packages"] = new JArray(user.Packages.Select(p => Item("Packages", "PackageID", p)).Where(p => p != null).Select(p => new JObject
                {
                    ["PackageID"] = p["PackageID"], ["Name"] = p["Name"], ["Description"] = p["Description"], ["EndDate"] = p["EndDate"] ?? DateTime.UtcNow.AddYears(1)
                }))
            };
        }
    }
}
