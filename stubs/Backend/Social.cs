// Stand-in for the social networks the app reads, served from the catalogue under social/: the Facebook Graph API
// (social/facebook/), Instagram API v1 (social/instagram/v1/), YouTube Data API v3 (social/youtube/v3/),
// Twitter REST API 1.1 (social/twitter/1.1/); and RSS 2.0 feeds under rss/<name>.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using Newtonsoft.Json.Linq;

namespace BackendStandIn
{
    public partial class Backend
    {
        private readonly HashSet<(string Network, string User, string Post)> socialLikes = new HashSet<(string, string, string)>();

        private void MapSocial()
        {
            const string facebook = "social/facebook/(?:v[0-9.]+/)?";
            Map("GET", facebook + "search", r => new JObject
            {
                ["data"] = new JArray(Accounts("Facebook", r.Q("q")).Select(a => new JObject { ["id"] = a["id"], ["name"] = a["name"], ["picture"] = Picture(a), ["is_verified"] = false })),
                ["paging"] = new JObject()
            }, true);
            Map("GET", facebook + "me", r => Page(Account("Facebook", Caller(r)), r), true);
            Map("POST", facebook + "([^/]+)/likes", r => SocialLike(r, "Facebook", true, new JObject { ["success"] = true }), true);
            Map("DELETE", facebook + "([^/]+)/likes", r => SocialLike(r, "Facebook", false, new JObject { ["success"] = true }), true);
            Map("GET", facebook + "([^/]+)", r => Page(Account("Facebook", r.Arg(1)), r), true);

            const string instagram = "social/instagram/(?:v1/)?";
            Map("GET", instagram + "users/search", r => Meta(new JArray(Accounts("Instagram", r.Q("q")).Select(InstagramUser))), true);
            Map("GET", instagram + "users/([^/]+)/media/recent", r =>
            {
                var account = Account("Instagram", r.Arg(1) == "self" ? Caller(r) : r.Arg(1));
                var before = When(r.Q("max_timestamp")) ?? DateTime.MaxValue;
                // The pagination object from Meta is always empty, so unlike Instagram's API no
                // next_max_id is returned.
                return account == null ? NotFound() : Meta(new JArray(Posts(account["media"], "created_time", before, r.Int("count", 20)).Select(m => InstagramMedia(account, m, r))));
            }, true);
            Map("GET", instagram + "users/([^/]+)", r => Account("Instagram", r.Arg(1) == "self" ? Caller(r) : r.Arg(1)) is JObject a ? Meta(InstagramUser(a)) : NotFound(), true);
            Map("POST", instagram + "media/([^/]+)/likes", r => SocialLike(r, "Instagram", true, Meta(null)), true);
            Map("DELETE", instagram + "media/([^/]+)/likes", r => SocialLike(r, "Instagram", false, Meta(null)), true);

            const string twitter = @"social/twitter/(?:1\.1/)?";
            Map("GET", twitter + @"statuses/user_timeline(?:\.json)?", r =>
            {
                var account = Account("Twitter", r.Q("screen_name") ?? r.Q("user_id"));
                var tweets = (account?["tweets"] as JArray ?? new JArray()).OfType<JObject>()
                    .Where(t => (r.Q("max_id") == null || ulong.Parse((string)t["id"]) <= ulong.Parse(r.Q("max_id"))) && (r.Q("since_id") == null || ulong.Parse((string)t["id"]) > ulong.Parse(r.Q("since_id"))));
                return new JArray(tweets.OrderByDescending(t => ulong.Parse((string)t["id"])).Take(r.Int("count", 20)).Select(t => Tweet(account, t, r)));
            }, true);
            Map("GET", twitter + @"users/search(?:\.json)?", r => new JArray(Accounts("Twitter", r.Q("q")).Take(r.Int("count", 20)).Select(TwitterUser)), true);
            Map("GET", twitter + @"users/show(?:\.json)?", r => Account("Twitter", r.Q("screen_name") ?? r.Q("user_id")) is JObject a ? TwitterUser(a) : NotFound(), true);
            Map("POST", twitter + @"favorites/(create|destroy)(?:\.json)?", r =>
            {
                var found = Items("Twitter").SelectMany(a => (a["tweets"] as JArray ?? new JArray()).OfType<JObject>().Select(t => (a, t))).FirstOrDefault(x => (string)x.t["id"] == r.Q("id"));
                if (found.t == null)
                {
                    return NotFound();
                }
                SocialLike(r, "Twitter", r.Arg(1) == "create", null);
                return Tweet(found.a, found.t, r);
            }, true);

            const string youtube = "social/youtube/(?:youtube/)?(?:v3/)?";
            Map("GET", youtube + "search", r =>
            {
                if (r.Q("channelId") != null)
                {
                    var account = Account("Youtube", r.Q("channelId"));
                    return YoutubeList(Posts(account?["videos"], "publishedAt", When(r.Q("publishedBefore")) ?? DateTime.MaxValue, r.Int("maxResults", 5)).Select(v => Video(account, v)));
                }
                if ((r.Q("type") ?? string.Empty).Contains("channel"))
                {
                    return YoutubeList(Accounts("Youtube", r.Q("q")).Take(r.Int("maxResults", 5)).Select(a => new JObject
                    {
                        ["kind"] = "youtube#searchResult", ["id"] = new JObject { ["kind"] = "youtube#channel", ["channelId"] = a["id"] },
                        ["snippet"] = new JObject { ["channelId"] = a["id"], ["title"] = a["name"], ["channelTitle"] = a["name"], ["description"] = a["description"], ["thumbnails"] = Thumbnails(a["picture"]) }
                    }));
                }
                return YoutubeList(Items("Youtube").SelectMany(a => (a["videos"] as JArray ?? new JArray()).OfType<JObject>().Select(v => (a, v)))
                    .Where(x => ((string)x.v["title"]).Contains(r.Q("q") ?? string.Empty, StringComparison.OrdinalIgnoreCase)).Take(r.Int("maxResults", 5)).Select(x => Video(x.a, x.v)));
            }, true);
            // Any rating other than like, dislike included, only removes the caller's like, so no
            // dislike is kept and getRating never answers dislike, as YouTube can.
            Map("POST", youtube + "videos/rate", r => SocialLike(r, "Youtube", r.Q("rating") == "like", new JObject()), true);
            Map("GET", youtube + "videos/getRating", r => new JObject
            {
                ["kind"] = "youtube#videoGetRatingResponse",
                ["items"] = new JArray((r.Q("id") ?? string.Empty).Split(',').Select(id => new JObject { ["videoId"] = id, ["rating"] = socialLikes.Contains(("Youtube", Caller(r), id)) ? "like" : "none" }))
            }, true);
            Map("GET", youtube + "channels", r => YoutubeList(new[] { Account("Youtube", r.Q("mine") == "true" ? Caller(r) : r.Q("id")) }.Where(a => a != null).Select(a => new JObject
            {
                ["kind"] = "youtube#channel", ["id"] = a["id"], ["snippet"] = new JObject { ["title"] = a["name"], ["description"] = a["description"], ["thumbnails"] = Thumbnails(a["picture"]) },
                ["statistics"] = new JObject { ["subscriberCount"] = a["followers"], ["videoCount"] = (a["videos"] as JArray)?.Count ?? 0 }
            })), true);

            Map("GET", "rss/([^/]+)", r =>
            {
                var feed = Item("Rss", "name", r.Arg(1));
                if (feed == null)
                {
                    return NotFound();
                }
                var items = (feed["items"] as JArray ?? new JArray()).OfType<JObject>().Select(i => new XElement("item",
                    new XElement("title", (string)i["title"]), new XElement("link", (string)i["link"]), new XElement("guid", (string)i["link"]),
                    new XElement("description", (string)i["description"]), new XElement("pubDate", ((DateTime)i["pubDate"]).ToUniversalTime().ToString("r"))));
                var channel = new XElement("channel", new XElement("title", (string)feed["title"]), new XElement("link", (string)feed["link"]), new XElement("description", (string)feed["description"]), items);
                return new Reply { ContentType = "application/rss+xml; charset=utf-8", Text = new XDocument(new XElement("rss", new XAttribute("version", "2.0"), channel)).ToString() };
            }, true);
        }

        /// <summary>The catalogue account of a network (Facebook, Instagram, Twitter, Youtube) by id, screen_name or username.</summary>
        private JObject Account(string network, string key)
        {
            key = key?.TrimStart('@');
            return Items(network).FirstOrDefault(a => new[] { "id", "screen_name", "username" }.Any(k => string.Equals((string)a[k], key, StringComparison.OrdinalIgnoreCase)));
        }

        private IEnumerable<JObject> Accounts(string network, string text)
        {
            text = text?.TrimStart('@') ?? string.Empty;
            return Items(network).Where(a => new[] { "id", "name", "screen_name", "username" }.Any(k => ((string)a[k] ?? string.Empty).Contains(text, StringComparison.OrdinalIgnoreCase)));
        }

        /// <summary>The user of the sign-in stand-in's token ("stand-in-provider-user") that a social call carries, or null.</summary>
        private static string Caller(Req r)
        {
            var match = Regex.Match(r.Q("access_token") + " " + r.Q("oauth_token") + " " + r.Header("Authorization"), @"stand-in-[a-z]+-([^\s""&,]+)");
            return match.Success ? match.Groups[1].Value : null;
        }

        private object SocialLike(Req r, string network, bool like, object answer)
        {
            var post = network == "Facebook" || network == "Instagram" ? r.Arg(1) : r.Q("id");
            if (like)
            {
                socialLikes.Add((network, Caller(r), post));
            }
            else
            {
                socialLikes.Remove((network, Caller(r), post));
            }
            return answer;
        }

        private int Likes(string network, JToken post, Req r, out bool mine)
        {
            mine = socialLikes.Contains((network, Caller(r), (string)post["id"]));
            return ((int?)post["likes"] ?? 0) + socialLikes.Count(l => l.Network == network && l.Post == (string)post["id"]);
        }

        private static DateTime? When(string text)
        {
            return long.TryParse(text, out var seconds) ? DateTimeOffset.FromUnixTimeSeconds(seconds).UtcDateTime
                : DateTime.TryParse(text, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal, out var date) ? date : (DateTime?)null;
        }

        private static IEnumerable<JObject> Posts(JToken list, string dateKey, DateTime before, int count)
        {
            return (list as JArray ?? new JArray()).OfType<JObject>().Where(p => ((DateTime)p[dateKey]).ToUniversalTime() < before).OrderByDescending(p => (DateTime)p[dateKey]).Take(count);
        }

        private static string Iso(JToken date)
        {
            return ((DateTime)date).ToUniversalTime().ToString("yyyy-MM-dd'T'HH:mm:ss'+00:00'");
        }

        private static JObject Picture(JObject account)
        {
            return new JObject { ["data"] = new JObject { ["url"] = account["picture"], ["is_silhouette"] = false } };
        }

        private object Page(JObject page, Req r)
        {
            if (page == null)
            {
                return new Reply { Status = 404, Text = "{\"error\":{\"message\":\"Unsupported get request.\",\"type\":\"GraphMethodException\",\"code\":100}}" };
            }
            var fields = r.Q("fields") ?? string.Empty;
            var until = When(r.Q("until") ?? Regex.Match(fields, @"until\(([^)]+)\)").Groups[1].Value) ?? DateTime.MaxValue;
            var limit = r.Int("limit", int.TryParse(Regex.Match(fields, @"limit\((\d+)\)").Groups[1].Value, out var n) ? n : 25);
            // Only posts dated before until are listed, newest first, up to limit (25 by default,
            // or limit(n) inside fields). The paging objects stay empty, so unlike the Graph API
            // no next-page link is given.
            var posts = Posts(page["posts"], "created_time", until, limit).Select(p => new JObject
            {
                ["id"] = p["id"], ["from"] = new JObject { ["name"] = page["name"] }, ["message"] = p["message"], ["created_time"] = Iso(p["created_time"]),
                ["type"] = p["type"] ?? "status", ["link"] = p["link"], ["source"] = p["source"], ["full_picture"] = p["full_picture"],
                ["likes"] = new JObject { ["summary"] = new JObject { ["total_count"] = Likes("Facebook", p, r, out var mine), ["can_like"] = true, ["has_liked"] = mine } },
                ["comments"] = new JObject { ["summary"] = new JObject { ["total_count"] = p["comments"] ?? 0 } }, ["shares"] = new JObject { ["count"] = p["shares"] ?? 0 }
            });
            return new JObject
            {
                ["id"] = page["id"], ["name"] = page["name"], ["fan_count"] = page["followers"], ["picture"] = Picture(page),
                ["cover"] = new JObject { ["cover_id"] = 0, ["source"] = page["cover"] }, ["posts"] = new JObject { ["data"] = new JArray(posts), ["paging"] = new JObject() }
            };
        }

        private static JObject Meta(JToken data)
        {
            return new JObject { ["meta"] = new JObject { ["code"] = 200 }, ["data"] = data ?? JValue.CreateNull(), ["pagination"] = new JObject() };
        }

        private static Reply NotFound()
        {
            return new Reply { Status = 404, Text = "{\"meta\":{\"code\":404},\"errors\":[{\"message\":\"Not found\",\"code\":34}]}" };
        }

        private static JObject InstagramUser(JObject account)
        {
            return new JObject
            {
                ["id"] = account["id"], ["username"] = account["username"] ?? account["id"], ["full_name"] = account["name"], ["profile_picture"] = account["picture"],
                ["bio"] = account["description"], ["website"] = account["website"],
                ["counts"] = new JObject { ["media"] = (account["media"] as JArray)?.Count ?? 0, ["followed_by"] = account["followers"] ?? 0, ["follows"] = 0 }
            };
        }

        private JObject InstagramMedia(JObject account, JObject media, Req r)
        {
            var created = new DateTimeOffset(((DateTime)media["created_time"]).ToUniversalTime()).ToUnixTimeSeconds().ToString();
            // Every image size shares one URL and reports 640 by 640, unlike the real API, which
            // gives a separate image for each resolution.
            var picture = new JObject { ["url"] = media["url"], ["width"] = 640, ["height"] = 640 };
            var user = new JObject { ["id"] = account["id"], ["username"] = account["username"] ?? account["id"], ["full_name"] = account["name"], ["profile_picture"] = account["picture"] };
            var json = new JObject
            {
                ["id"] = media["id"], ["type"] = media["type"] ?? "image", ["created_time"] = created, ["link"] = media["link"], ["filter"] = "Normal", ["tags"] = new JArray(),
                ["users_in_photo"] = new JArray(), ["user"] = user, ["caption"] = new JObject { ["id"] = media["id"], ["text"] = media["caption"], ["created_time"] = created, ["from"] = user },
                ["likes"] = new JObject { ["count"] = Likes("Instagram", media, r, out var mine) }, ["user_has_liked"] = mine, ["comments"] = new JObject { ["count"] = media["comments"] ?? 0 },
                ["images"] = new JObject { ["low_resolution"] = picture, ["thumbnail"] = picture, ["standard_resolution"] = picture }
            };
            if (media["video"] != null)
            {
                var video = new JObject { ["url"] = media["video"], ["width"] = 640, ["height"] = 640 };
                json["videos"] = new JObject { ["low_resolution"] = video, ["standard_resolution"] = video };
            }
            return json;
        }

        private static JObject TwitterUser(JObject account)
        {
            return new JObject
            {
                ["id"] = ulong.Parse((string)account["id"]), ["id_str"] = account["id"], ["screen_name"] = account["screen_name"], ["name"] = account["name"],
                ["description"] = account["description"], ["profile_image_url"] = account["picture"], ["profile_image_url_https"] = account["picture"],
                ["profile_background_image_url"] = account["cover"], ["profile_banner_url"] = account["cover"], ["url"] = account["link"], ["followers_count"] = account["followers"] ?? 0
            };
        }

        private JObject Tweet(JObject account, JObject tweet, Req r)
        {
            var pictures = (tweet["media"] as JArray ?? new JArray()).Select((m, i) => new JObject
            {
                ["id"] = i + 1, ["id_str"] = (i + 1).ToString(), ["type"] = "photo", ["media_url"] = m, ["media_url_https"] = m, ["url"] = m, ["expanded_url"] = m,
                ["sizes"] = new JObject { ["large"] = new JObject { ["w"] = 1024, ["h"] = 768, ["resize"] = "fit" } }
            });
            // Here lang is always en, retweeted is always false and the hashtag, url and mention
            // entities are always empty, whereas Twitter derives them from the tweet; each photo
            // gets an id counted from 1 and a fixed 1024 by 768 large size.
            return new JObject
            {
                ["id"] = ulong.Parse((string)tweet["id"]), ["id_str"] = tweet["id"], ["text"] = tweet["text"], ["full_text"] = tweet["text"], ["lang"] = "en",
                ["created_at"] = ((DateTime)tweet["created_at"]).ToUniversalTime().ToString("ddd MMM dd HH:mm:ss '+0000' yyyy", CultureInfo.InvariantCulture),
                ["favorite_count"] = Likes("Twitter", tweet, r, out var mine), ["favorited"] = mine, ["retweet_count"] = tweet["retweets"] ?? 0, ["retweeted"] = false,
                ["user"] = TwitterUser(account),
                ["entities"] = new JObject { ["hashtags"] = new JArray(), ["urls"] = new JArray(), ["user_mentions"] = new JArray(), ["media"] = new JArray(pictures) }
            };
        }

        private static JObject Thumbnails(JToken url)
        {
            return new JObject { ["default"] = new JObject { ["url"] = url }, ["medium"] = new JObject { ["url"] = url }, ["high"] = new JObject { ["url"] = url } };
        }

        private static JObject Video(JObject account, JObject video)
        {
            return new JObject
            {
                ["kind"] = "youtube#searchResult", ["id"] = new JObject { ["kind"] = "youtube#video", ["videoId"] = video["id"] },
                ["snippet"] = new JObject
                {
                    ["publishedAt"] = Iso(video["publishedAt"]), ["channelId"] = account["id"], ["title"] = video["title"], ["description"] = video["description"],
                    ["thumbnails"] = Thumbnails(video["picture"]), ["channelTitle"] = account["name"]
                }
            };
        }

        private static JObject YoutubeList(IEnumerable<JObject> items)
        {
            var list = new JArray(items);
            // totalResults equals the number returned, and the same searchListResponse kind is
            // sent for the channels call too, where YouTube answers channelListResponse.
            return new JObject { ["kind"] = "youtube#searchListResponse", ["pageInfo"] = new JObject { ["totalResults"] = list.Count, ["resultsPerPage"] = list.Count }, ["items"] = list };
        }
    }
}
