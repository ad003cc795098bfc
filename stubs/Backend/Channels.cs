// Stand-in for the channels API (the app's channels base: api/*): channels, subscriptions and their order, posts and
// uploads, likes and views, nearby drops, premium subscription (unpaid), search, discovery (recommended, trending, local,
// stories), categories, packages, music, playlists, radio, podcasts, tunemojis, stream URLs; and the media and streams
// those URLs name.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;

namespace BackendStandIn
{
    public partial class Backend
    {
        private void MapChannels()
        {
            Map("GET", "api/channel/mainChannel", r => Ok(MainOf(r.User) == null ? null : ChannelJson(MainOf(r.User), r.User)));
            Map("GET", "api/channel/User", r => Ok(MyChannels(r.User).Take(r.Int("itemsPerPage", 250)).Select(c => ChannelJson(c, r.User))));
            Map("GET", "api/channel/magazine", r => Ok(Search(r, channels.Values.Where(c => (bool?)c.Data["Magazine"] == true))));
            Map("GET", "api/channel", r => Ok(Search(r, channels.Values)));
            Map("GET", "api/channel/SearchTrack", r =>
            {
                var name = r.Q("filter.name") ?? string.Empty;
                var found = Items("Tracks").Where(t => ((string)t["Name"]).Contains(name, NoCase) || ((string)t["ArtistName"]).Contains(name, NoCase));
                return Ok(found.Take(r.Int("filter.itemsPerPage", 201)).Select(SearchTrack));
            });
            Map("GET", "api/channel/([^/]+)/available", r => Ok(!channels.Values.Any(c => string.Equals((string)c.Data["Name"], r.Arg(1), NoCase))));
            Map("GET", @"api/channel/(\d+)", r => Find(r) == null ? Fail("NotFound") : Ok(ChannelJson(Find(r), r.User, true)));
            Map("GET", @"api/channel/(\d+)/Content", r =>
            {
                var end = DateTime.TryParse(r.Q("end"), null, System.Globalization.DateTimeStyles.AdjustToUniversal, out var date) ? date : (DateTime?)null;
                return Find(r) == null ? Fail("NotFound") : Ok(Content(Find(r), r.User, end, r.Int("size", 20)));
            });
            Map("GET", @"api/channel/(\d+)/viewed", r => Event("channel" + r.Arg(1)));
            Map("POST", "api/channel", r =>
            {
                var name = r.Q("Name");
                var main = r.Q("MainChannel")?.ToLower() == "true";
                if (string.IsNullOrWhiteSpace(name) || channels.Values.Any(c => string.Equals((string)c.Data["Name"], name, NoCase)))
                {
                    return Fail("ChannelNameNotAvailable");
                }
                return main && MainOf(r.User) != null ? Fail("ProfileChannelExists") : Ok(new { NewChannel(r.User, r.Body, main).Id, Url = (string)null });
            });
            Map("PUT", @"api/channel/(\d+)", r =>
            {
                var channel = Owned(r);
                var name = r.Q("Name");
                if (channel == null || channels.Values.Any(c => c != channel && name != null && string.Equals((string)c.Data["Name"], name, NoCase)))
                {
                    return Fail("NotAllowed", false);
                }
                // A channel's feeds are set by POST channel/{id}/SocialNetwork (the app posts them, then PUTs the channel).
                (r.Body as JObject)?.Property("SocialNetworks", NoCase)?.Remove();
                Store(channel, r.Body);
                return Ok(true);
            });
            Map("DELETE", @"api/channel/(\d+)", r =>
            {
                var channel = Owned(r);
                if (channel == null || channel.Main)
                {
                    return Fail("NotAllowed", false);
                }
                channels.Remove(channel.Id);
                users.Values.ToList().ForEach(u => u.Follows.Remove(channel.Id));
                return Ok(true);
            });
            Map("POST", @"api/channel/(\d+)/subscription", r =>
            {
                var channel = Find(r);
                if (channel == null || channel.Owner == r.User.Id)
                {
                    return Fail("NotAllowed");
                }
                Follow(r.User, channel);
                return Ok(true);
            });
            Map("DELETE", @"api/channel/(\d+)/subscription", r =>
            {
                r.User.Follows.Remove(Find(r)?.Id ?? 0);
                Find(r)?.Followers.Remove(r.User.Id);
                return Ok(true);
            });
            Map("POST", "api/channel/subscriptions", r =>
            {
                var ids = r.Body?.SelectTokens("$..*").OfType<JArray>().FirstOrDefault() ?? r.Body as JArray;
                r.User.Order = Strings(ids).Select(int.Parse).ToList();
                return Ok(true);
            });
            Map("POST", @"api/channel/(\d+)/SocialNetwork", r =>
            {
                if (Owned(r) == null || !(r.Body is JArray))
                {
                    return Fail("NotAllowed", false);
                }
                Owned(r).Data["SocialNetworks"] = r.Body;
                return Ok(true);
            });
            Map("POST", "api/subscription/socialnetworks", r =>
            {
                var number = r.Body?.Type == JTokenType.Integer ? r.Body : r.Body?.SelectTokens("$..*").FirstOrDefault(t => t.Type == JTokenType.Integer);
                var network = NetworkName(number);
                var accounts = r.User.Identities.Where(i => NetworkName(i["Provider"]) == network).Select(i => Account(network, (string)i["ProviderKey"])).Where(a => a != null);
                var keys = accounts.SelectMany(a => Strings(a["follows"]).Append((string)a["id"]).Append((string)a["screen_name"] ?? (string)a["username"])).ToList();
                var found = channels.Values.Where(c => c.Owner != r.User.Id && !r.User.Follows.Contains(c.Id) && (c.Data["SocialNetworks"] as JArray ?? new JArray())
                    .Any(s => NetworkName(s["Type"]) == network && (keys.Contains((string)s["Id"], StringComparer.OrdinalIgnoreCase) || keys.Contains((string)s["Name"], StringComparer.OrdinalIgnoreCase)))).ToList();
                found.ForEach(c => Follow(r.User, c));
                return Ok(found.Count);
            });
            // The billing service stands in unpaid: no premium subscription is ever made, and every promotion code is refused.
            Map("POST", @"api/channel/(\d+)/subscribePremium", r => Fail(Find(r) == null ? "NotFound" : "Unpaid"));
            Map("POST", @"api/channel/(\d+)/unsubscribePremium", r => Fail(Find(r) == null ? "NotFound" : "NotSubscribed"));
            Map("GET", @"api/channels/(\d+)/paymentMethod", r => Find(r) == null ? new Reply { Status = 404 } : new JObject
            {
                ["PaymentMethods"] = new JArray(Strings(Find(r).Data["Packages"]).Select(p => Item("Packages", "PackageID", p)).Where(p => p != null).SelectMany(p => p["PaymentMethods"] ?? new JArray()))
            });
            Map("POST", "api/promotioncode/subscribe", r => Fail("InvalidPromotionCode"));
            Map("GET", "api/categories", r => new JObject { ["categories"] = cat["Categories"] ?? new JArray() });
            Map("GET", "api/Package", r => Ok(Items("Packages").Select(p => new JObject
            {
                ["Id"] = p["PackageID"],
                ["Channels"] = new JArray(channels.Values.Where(c => Strings(c.Data["Packages"]).Contains((string)p["PackageID"])).Select(c => ChannelJson(c, r.User)))
            })));
            Map("GET", "api/recommended", r =>
            {
                var liked = r.User.Follows.Where(channels.ContainsKey).SelectMany(id => Strings(channels[id].Data["Categories"])).ToList();
                return Ok(channels.Values.Where(c => c.Owner != r.User.Id && !r.User.Follows.Contains(c.Id) && OfType(c, r.Q("type")))
                    .OrderByDescending(c => Strings(c.Data["Categories"]).Count(liked.Contains)).ThenByDescending(Followers).ThenBy(c => c.Id).Take(51).Select(c => ChannelJson(c, r.User)));
            });
            Map("GET", "api/trending", r => Ok(Trending(r, channels.Values)));
            Map("GET", "api/trending/local", r =>
            {
                var country = r.Header("X-Country-Code") ?? r.User.CountryCode;
                return Ok(Trending(r, channels.Values.Where(c => string.Equals((string)c.Data["Country"], country, NoCase))));
            });
            Map("GET", "api/Stories", r => Ok(channels.Values.Where(c => IsType(c, "Story")).Select(c => ChannelJson(c, r.User, true))));
            MapContent();
            MapMusic();
        }

        private void MapContent()
        {
            Map("GET", @"api/ChannelContent/(\d+)", r =>
            {
                var found = FindPost(r.Arg(1));
                return found.Post == null ? Fail("NotFound") : Ok(PostJson(found.Channel, found.Post, r.User));
            });
            Map("GET", @"api/channelContent/(\d+)/viewed", r =>
            {
                views[int.Parse(r.Arg(1))] = (views.TryGetValue(int.Parse(r.Arg(1)), out var seen) ? seen : 0) + 1;
                return Event("channel" + FindPost(r.Arg(1)).Channel?.Id);
            });
            Map("GET", @"api/channelContent/(\d+)/like", r =>
            {
                likes.Add((r.User.Id, int.Parse(r.Arg(1))));
                return Event("channel" + FindPost(r.Arg(1)).Channel?.Id);
            });
            Map("GET", @"api/channelContent/(\d+)/unlike", r => Ok(likes.Remove((r.User.Id, int.Parse(r.Arg(1))))));
            Map("DELETE", @"api/channelContent/(\d+)", r =>
            {
                var found = FindPost(r.Arg(1));
                return found.Channel?.Owner == r.User.Id && found.Channel.Posts.Remove(found.Post) ? Ok(true) : Fail("NotAllowed", false);
            });
            Map("POST", @"api/channelcontent/(\d+)/(audio|image|video|url)", r =>
            {
                var channel = Owned(r);
                var main = r.Parts.FirstOrDefault(p => p.Disposition.Contains("IsMainSource", NoCase));
                if (channel == null || (main.Data ?? r.Parts.FirstOrDefault().Data) == null)
                {
                    return Fail("NotAllowed");
                }
                var url = SaveMedia(main.Data == null ? r.Parts[0] : main);
                var profile = r.Int("profileType", 0);
                if (profile == 1 || profile == 2 || profile == 6)
                {
                    channel.Data[profile == 2 ? "BackgroundImageUrl" : "ImageUrl"] = url;
                }
                if (profile != 0)
                {
                    return Ok(new { channel.Id, Url = url });
                }
                var thumb = r.Parts.Where(p => Regex.IsMatch(p.Disposition, "ImageType=\"?1")).Select(SaveMedia).FirstOrDefault();
                var kind = r.Arg(2).ToLower();
                var post = AddPost(channel, new JObject
                {
                    ["Title"] = r.Q("title"), ["Description"] = r.Q("description"), ["Url"] = url, ["Video"] = new JObject { ["ImageUrl"] = thumb },
                    ["ContentType"] = kind == "url" ? "Url" : char.ToUpper(kind[0]) + kind.Substring(1), ["MinDistance"] = Number(r.Q("minDistance")),
                    ["Latitude"] = Number(r.Header("X-Latitude")), ["Longitude"] = Number(r.Header("X-Longitude")), ["Altitude"] = Number(r.Header("X-Altitude"))
                });
                return Ok(new { Id = (int)post["Id"], Url = url });
            });
            Map("GET", "api/drop", r =>
            {
                var latitude = (double?)Number(r.Header("X-Latitude"));
                var longitude = (double?)Number(r.Header("X-Longitude"));
                if (latitude == null || longitude == null)
                {
                    return Fail("NoLocation");
                }
                var located = channels.Values.SelectMany(c => c.Posts.Where(p => (double?)p["Latitude"] != null && (double?)p["Longitude"] != null)
                    .Select(p => (Channel: c, Post: p, Distance: Metres(latitude.Value, longitude.Value, (double)p["Latitude"], (double)p["Longitude"]))));
                return Ok(located.Where(d => d.Distance <= r.Int("distance", 0)).OrderBy(d => d.Distance).Take(r.Int("maxitems", 100)).Select(d => DropJson(d.Channel, d.Post, d.Distance, r.User)));
            });
            Map("GET", @"media/(\d+)(\.\w+)?", r => media.TryGetValue(int.Parse(r.Arg(1)), out var file) ? new Reply { Bytes = file.Data, ContentType = file.Type } : new Reply { Status = 404 }, true);
            Map("GET", "media/catalogue/(.+)", r => new Reply { Bytes = Encoding.UTF8.GetBytes("stand-in " + r.Arg(1)), ContentType = MediaType(r.Arg(1)) }, true);
            Map("GET", @"stream/(track|radio|episode)/([^/]+)", r =>
            {
                var audio = Encoding.UTF8.GetBytes("ID3 stand-in " + r.Arg(1) + " " + r.Arg(2));
                if (r.Q("offline") != null && offlineKeys.TryGetValue(r.Q("offline"), out var key))
                {
                    using (var aes = Aes.Create())
                    {
                        aes.Key = key;
                        audio = aes.IV.Concat(aes.EncryptCbc(audio, aes.IV, PaddingMode.PKCS7)).ToArray();
                    }
                }
                return new Reply { Bytes = audio, ContentType = "audio/mpeg" };
            }, true);
        }

        private void MapMusic()
        {
            Map("POST", "api/music/playlist", r =>
            {
                var playlist = NewChannel(r.User, new JObject { ["Name"] = r.Q("name"), ["BackgroundColor"] = r.Q("color"), ["Type"] = "MusicPlaylist" }, false);
                AddAudioPost(playlist);
                return Ok(new { playlist.Id, Url = (string)null });
            });
            Map("POST", "api/music/track", r => Playlist(r, p =>
            {
                var track = int.Parse(r.Q("trackId"));
                if (!p.Tracks.Contains(track) && Item("Tracks", "Id", r.Q("trackId")) != null)
                {
                    p.Tracks.Add(track);
                }
                return p.Tracks.Contains(track);
            }));
            Map("DELETE", "api/music/track", r => Playlist(r, p => p.Tracks.Remove(int.Parse(r.Q("trackId")))));
            Map("POST", "api/music/track/order", r => Playlist(r, p =>
            {
                p.Tracks = Strings((r.Body as JObject)?.GetValue("tracks", NoCase)).Select(int.Parse).Where(t => Item("Tracks", "Id", t.ToString()) != null).ToList();
                return true;
            }));
            Map("GET", "api/music/category", r => new JObject { ["Error"] = null, ["Data"] = cat["MusicCategories"] ?? new JArray() });
            Map("GET", "api/radio/genres", r => new JObject { ["Error"] = null, ["Data"] = cat["RadioGenres"] ?? new JArray() });
            Map("GET", "api/podcast/genres", r => new JObject { ["Error"] = null, ["Data"] = cat["PodcastGenres"] ?? new JArray() });
            Map("GET", @"api/Music/Track/(\d+)/Lyric", r =>
            {
                var track = Item("Tracks", "Id", r.Arg(1));
                return track?["Lyrics"] == null ? Fail("NotFound") : Ok(new JObject
                {
                    ["Response"] = new JObject { ["Code"] = 200, ["Description"] = "OK" },
                    ["Track"] = new JObject
                    {
                        ["Title"] = track["Name"], ["Artist"] = new JObject { ["Name"] = track["ArtistName"] }, ["Lyrics"] = track["Lyrics"], ["Viewable"] = true,
                        ["Has_lrc"] = track["Lrc"] != null, ["Lrc"] = track["Lrc"] ?? new JArray()
                    }
                });
            });
            Map("GET", @"api/Music/Track/(\d+)/Url", r => Item("Tracks", "Id", r.Arg(1)) == null ? Fail("NotFound") : Ok(BaseUrl + "stream/track/" + r.Arg(1) + "?br=" + r.Int("filter.bitrate", 96)));
            Map("GET", @"api/Radio/(\d+)/Url", r => Item("Radios", "Id", r.Arg(1)) == null ? Fail("NotFound") : Ok(BaseUrl + "stream/radio/" + r.Arg(1)));
            Map("GET", @"api/Podcast/Episode/([^/]+)/Url", r => Items("Podcasts").SelectMany(p => p["Episodes"] ?? new JArray()).Any(e => (string)e["Id"] == r.Arg(1)) ? Ok(BaseUrl + "stream/episode/" + r.Arg(1)) : Fail("NotFound"));
            Map("POST", @"api/Music/Track/(\d+)/OfflineUrl", r =>
            {
                if (Item("Tracks", "Id", r.Arg(1)) == null)
                {
                    return Fail("NotFound");
                }
                var id = Guid.NewGuid().ToString("N");
                offlineKeys[id] = RandomNumberGenerator.GetBytes(32);
                try
                {
                    using (var rsa = RSA.Create())
                    {
                        rsa.ImportSubjectPublicKeyInfo(Convert.FromBase64String(r.Q("PublicKey") ?? string.Empty), out _);
                        var sessionKey = Convert.ToBase64String(rsa.Encrypt(offlineKeys[id], RSAEncryptionPadding.OaepSHA1));
                        return Ok(new { Url = BaseUrl + "stream/track/" + r.Arg(1) + "?offline=" + id, SessionKey = sessionKey, offlineTransactionId = id });
                    }
                }
                catch (Exception e) when (e is FormatException || e is CryptographicException)
                {
                    return Fail("InvalidPublicKey");
                }
            });
            Map("GET", "api/tunemoji", r => r.Q("name") == null
                ? new JObject { ["Error"] = null, ["Data"] = new JArray(Items("Tunemojis").Select(t => new JObject { ["Title"] = t["title"] })) }
                : Ok(Tunemojis(r, r.Q("category")).Where(t => ((string)t["title"]).Contains(r.Q("name"), NoCase)).Take(r.Int("itemsPerPage", 201))));
            Map("GET", "api/Tunemoji/New", r => Ok(Tunemojis(r, r.Q("filter.category")).OrderByDescending(t => (DateTime?)t["created"])));
            Map("GET", "api/Tunemoji/Popular", r => Ok(Tunemojis(r, r.Q("filter.category")).OrderByDescending(t => ((int?)t["opens"] ?? 0) + Activity("tunemoji" + t["id"]))));
            Map("GET", "api/Tunemoji/Trending", r => Ok(Tunemojis(r, r.Q("filter.category")).OrderByDescending(t => Activity("tunemoji" + t["id"]))));
            Map("GET", @"api/Tunemoji/(\d+)", r =>
            {
                var tunemoji = Item("Tunemojis", "id", r.Arg(1));
                activity.Add(("tunemoji" + r.Arg(1), DateTime.UtcNow));
                return tunemoji == null ? Fail("NotFound") : Ok(tunemoji);
            });
        }

        private Chan Find(Req r)
        {
            return channels.TryGetValue(int.Parse(r.Arg(1)), out var channel) ? channel : null;
        }

        private Chan Owned(Req r)
        {
            var channel = Find(r);
            return channel != null && channel.Owner == r.User.Id ? channel : null;
        }

        private object Playlist(Req r, Func<Chan, bool> change)
        {
            var playlist = channels.TryGetValue(int.TryParse(r.Q("playlistId"), out var id) ? id : 0, out var found) && found.Owner == r.User.Id && AudioKind(found) == "Music" ? found : null;
            if (playlist == null || !change(playlist))
            {
                return Fail("NotAllowed", false);
            }
            playlist.Updated = DateTime.UtcNow;
            return Ok(true);
        }

        private Chan NewChannel(User owner, JToken body, bool main)
        {
            var channel = new Chan { Id = nextChannel++, Owner = owner.Id, Main = main };
            Store(channel, body);
            channels[channel.Id] = channel;
            return channel;
        }

        private string FreeName(string name)
        {
            var free = name;
            for (var i = 2; channels.Values.Any(c => string.Equals((string)c.Data["Name"], free, NoCase)); i++)
            {
                free = name + i;
            }
            return free;
        }

        private void Follow(User user, Chan channel)
        {
            if (!user.Follows.Contains(channel.Id))
            {
                user.Follows.Add(channel.Id);
            }
            channel.Followers.Add(user.Id);
            activity.Add(("channel" + channel.Id, DateTime.UtcNow));
        }

        private JObject Event(string what)
        {
            activity.Add((what, DateTime.UtcNow));
            return Ok(null);
        }

        private IEnumerable<JObject> Search(Req r, IEnumerable<Chan> found)
        {
            var name = r.Q("name") ?? string.Empty;
            found = found.Where(c => ((string)c.Data["Name"] ?? string.Empty).Contains(name, NoCase) && OfType(c, r.Q("type"))
                && (r.Q("category") == null || Strings(c.Data["Categories"]).Contains(r.Q("category"))) && (r.Q("genreID") == null || Genre(c) == r.Q("genreID")));
            if (r.Q("includemychannels") == "false")
            {
                found = found.Where(c => c.Owner != r.User.Id);
            }
            if (r.Q("includemysubscribedchannels") == "false")
            {
                found = found.Where(c => !r.User.Follows.Contains(c.Id));
            }
            var size = r.Int("itemsPerPage", 51);
            return found.OrderByDescending(Followers).ThenBy(c => c.Id).Skip((Math.Max(1, r.Int("page", 1)) - 1) * size).Take(size).Select(c => ChannelJson(c, r.User));
        }

        private IEnumerable<JObject> Trending(Req r, IEnumerable<Chan> found)
        {
            return found.Where(c => OfType(c, r.Q("type"))).OrderByDescending(c => Activity("channel" + c.Id)).ThenByDescending(Followers).ThenBy(c => c.Id).Take(51).Select(c => ChannelJson(c, r.User));
        }

        private IEnumerable<JObject> Tunemojis(Req r, string category)
        {
            return Items("Tunemojis").Where(t => category == null || string.Equals((string)t["category"], category.Split('-')[0], NoCase));
        }

        private JObject SearchTrack(JObject track)
        {
            var playlist = channels.Values.OrderBy(c => c.Owner).FirstOrDefault(c => c.Tracks.Contains((int)track["Id"]));
            return new JObject
            {
                ["id"] = track["Id"], ["name"] = track["Name"], ["externalId"] = track["Id"].ToString(), ["artistId"] = track["ArtistId"], ["artistName"] = track["ArtistName"],
                ["available"] = true, ["lyricAvailable"] = track["Lyrics"] != null, ["streamUrl"] = BaseUrl + "stream/track/" + track["Id"], ["ChannelId"] = playlist?.Id ?? 0,
                ["imagesUrl"] = new JArray(new JObject { ["size"] = null, ["imageUrl"] = track["Image"], ["audioId"] = track["Id"], ["audioType"] = 0 })
            };
        }

        private string SaveMedia((string Disposition, byte[] Data) part)
        {
            var name = Regex.Match(part.Disposition, "filename=\"?([^\";]+)").Groups[1].Value;
            var extension = Path.GetExtension(name).ToLower();
            var id = nextId++;
            media[id] = (part.Data, MediaType(name));
            return BaseUrl + "media/" + id + extension;
        }

        private static JToken Number(string text)
        {
            return double.TryParse(text, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out var number) ? new JValue(number) : JValue.CreateNull();
        }

        /// <summary>A located post as the app's DropElement reads it.</summary>
        private JObject DropJson(Chan channel, JObject post, double distance, User user)
        {
            var json = PostJson(channel, post, user);
            var owner = UserData(channel);
            return new JObject
            {
                ["Type"] = "ChannelContent", ["Id"] = json["Id"], ["Name"] = json["Title"], ["Description"] = json["Description"], ["Url"] = json["Url"], ["Created"] = json["Created"],
                ["User"] = new JObject { ["Id"] = owner["UserId"], ["MainChannelId"] = owner["MainChannelId"], ["Name"] = owner["Name"], ["Image"] = owner["ImageUrl"] },
                ["Latitude"] = json["Latitude"], ["Longitude"] = json["Longitude"], ["Elevation"] = (double?)json["Altitude"] ?? 0, ["Distance"] = distance,
                ["BackgroundColor"] = channel.Data["BackgroundColor"], ["TotalLikes"] = json["TotalLikes"], ["MinDistance"] = json["MinDistance"], ["Liked"] = json["Liked"]
            };
        }

        /// <summary>The distance in metres between two points on the earth (haversine).</summary>
        private static double Metres(double latitude1, double longitude1, double latitude2, double longitude2)
        {
            var radians = Math.PI / 180;
            var a = Math.Pow(Math.Sin((latitude2 - latitude1) * radians / 2), 2) + Math.Cos(latitude1 * radians) * Math.Cos(latitude2 * radians) * Math.Pow(Math.Sin((longitude2 - longitude1) * radians / 2), 2);
            return 2 * 6371000 * Math.Asin(Math.Sqrt(a));
        }

        private static string MediaType(string name)
        {
            var extension = Path.GetExtension(name).ToLower();
            return extension == ".mp4" ? "video/mp4" : extension == ".mp3" ? "audio/mpeg" : extension == ".html" ? "text/html" : extension == ".gif" ? "image/gif" : extension == ".png" ? "image/png" : "image/jpeg";
        }
    }
}
