/*
 * Downloads an RSS feed, parses its channel and items with LINQ to XML, and keeps only the items
 * published before a given moment. Any failure along the way is handed to ExceptionManager and
 * reported to the caller as null. Null is also what comes back for a document without a channel
 * element.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using System.Xml.Linq;
using Bellalix.Models.Services;
using Bellalix.Services.Exceptions;
using Bellalix.Utils.Tools;

namespace Bellalix.ServerConnection.Rss
{
    public class RssReader : IRssReader
    {
        public async Task<RSSChannel> Get(string url, DateTime maxDate)
        {
            try
            {
                // Each call uses a fresh client whose timeout is the shared social-network timeout
                // in seconds; disposing it at the end releases the connection.
                using (var client = new HttpClient { Timeout = TimeSpan.FromSeconds(App.timeoutSocialNetworkTime) })
                {
                    // Expects channel as a direct child of the root element, as in an rss
                    // document; any other layout returns null.
                    var channel = XDocument.Parse(await client.GetStringAsync(url)).Root?.Element("channel");
                    if (channel == null)
                    {
                        return null;
                    }

                    // Casting an absent XElement to string yields null, so missing fields become
                    // null properties instead of failing. The item filter compares in UTC, and an
                    // item whose date could not be parsed carries DateTime.MinValue and so always
                    // passes.
                    return new RSSChannel
                    {
                        title = (string)channel.Element("title"),
                        link = (string)channel.Element("link"),
                        description = (string)channel.Element("description"),
                        item = channel.Elements("item")
                                      .Select(item => new RSSItem
                                      {
                                          title = (string)item.Element("title"),
                                          link = (string)item.Element("link"),
                                          guid = (string)item.Element("guid"),
                                          description = (string)item.Element("description"),
                                          pubDate = ParseDate((string)item.Element("pubDate"))
                                      })
                                      .Where(item => item.pubDate < maxDate.ToUniversalTime())
                                      .ToList()
                    };
                }
            }
            catch (Exception ex)
            {
                ExceptionManager.Manage(ex, CancellationToken.None, url, "GET");
                return null;
            }
        }

        /// <summary>
        /// Reads pubDate with the invariant culture and treats a value without an offset as UTC.
        /// Null or unreadable text maps to DateTime.MinValue, so one bad item does not abort the
        /// whole feed.
        /// </summary>
        private static DateTime ParseDate(string date)
        {
            DateTimeOffset parsed;
            return DateTimeOffset.TryParse(date, CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal, out parsed)
                ? parsed.UtcDateTime
                : DateTime.MinValue;
        }
    }
}
