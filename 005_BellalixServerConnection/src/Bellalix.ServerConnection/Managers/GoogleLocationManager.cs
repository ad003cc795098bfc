/*
 * Wraps three Google Maps web services: geocoding a place name into a Position, place autocomplete
 * suggestions, and directions between two positions. Each call builds its own HttpClient with a
 * timeout of App.timeoutTime seconds and parses the JSON reply with Newtonsoft. Exceptions go to
 * ExceptionManager.Manage along with the URL and HTTP verb. The key stored by SetApiKey is used
 * only by autocomplete and directions, so it must be set before those calls or the key parameter
 * goes out empty.
 */
using System;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Bellalix.Models.Server.Google;
using Bellalix.Services.Exceptions;
using Bellalix.Utils;
using Bellalix.Utils.AppMessage;
using Bellalix.Utils.LogServices;
using Bellalix.Utils.Tools;
using Newtonsoft.Json;
using Plugin.Geolocator.Abstractions;

namespace Bellalix.ServerConnection.Managers
{
    public class GoogleLocationManager : IGoogleLocationManager
    {
        private readonly ILogService logService;
        private readonly IUserDialogs userDialogs;
        private readonly ILocalize localizeService;
        /// <summary>
        /// Null until SetApiKey is called; string.Format renders null as an empty value in the
        /// URLs.
        /// </summary>
        private string googleApiKey;

        public GoogleLocationManager(ILogService logService, IUserDialogs userDialogs, ILocalize localizeService)
        {
            this.logService = logService;
            this.userDialogs = userDialogs;
            this.localizeService = localizeService;
        }

        public async Task<Position> GetCurrentPosition(string placeName)
        {
            // A blank place name sends no request and falls through to the alert and null result.
            if (!string.IsNullOrWhiteSpace(placeName))
            {
                var httpClient = new HttpClient { Timeout = new TimeSpan(0, 0, App.timeoutTime) };
                httpClient.BaseAddress = new Uri("http://maps.googleapis.com/maps/api/geocode/");
                // A fresh token is never cancelled; it exists only to be passed to GetAsync and
                // the exception handler.
                var cancellationToken = new CancellationToken();
                try
                {
                    var httpResponse = await httpClient.GetAsync(string.Format("json?address={0}", placeName), cancellationToken);
                    if (httpResponse.IsSuccessStatusCode)
                    {
                        var googleLocation = JsonConvert.DeserializeObject<GoogleLocation>(await httpResponse.Content.ReadAsStringAsync());
                        // The first result's latitude and longitude become the Position; the
                        // remaining results are ignored.
                        if (googleLocation.results.Any())
                        {
                            return new Position
                            {
                                Latitude = googleLocation.results.FirstOrDefault().geometry.location.lat,
                                Longitude = googleLocation.results.FirstOrDefault().geometry.location.lng
                            };
                        }
                    }
                }
                catch (Exception ex)
                {
                    ExceptionManager.Manage(ex, cancellationToken, string.Format("json?address={0}", placeName), "GET");
                }
            }
            // Reached on a blank name, a non-success status, an empty result list or a caught
            // exception. The user sees the localized "GetLocationError" alert, and the caller gets
            // null.
            userDialogs.Alert(500, localizeService.GetString("GetLocationError"), null);
            return null;
        }

        public void SetApiKey(string googleApiKey)
        {
            this.googleApiKey = googleApiKey;
        }

        public async Task<System.Collections.Generic.IList<string>> FindLocations(string placeName)
        {
            // The URL is built before the blank check, but the URL later handed to the exception
            // handler leaves the key out.
            var url = string.Format("https://maps.googleapis.com/maps/api/place/autocomplete/json?input={0}&key={1}", placeName, googleApiKey);
            var cancellationToken = new CancellationToken();
            if (!string.IsNullOrWhiteSpace(placeName))
            {
                using (var httpClient = new HttpClient { Timeout = new TimeSpan(0, 0, App.timeoutTime) })
                {
                    try
                    {
                        var httpResponse = await httpClient.GetAsync(url, cancellationToken);
                        if (httpResponse.IsSuccessStatusCode)
                        {
                            var googleCityList = JsonConvert.DeserializeObject<GoogleMapPlace>(await httpResponse.Content.ReadAsStringAsync());
                            // Only each prediction's description text is kept, in the order the
                            // service returned them.
                            if (googleCityList.predictions.Any())
                            {
                                var cities = new System.Collections.Generic.List<string>();
                                foreach (var item in googleCityList.predictions)
                                {
                                    cities.Add(item.description);
                                }
                                return cities;
                            }
                        }
                    }
                    catch (Exception ex)
                    {
						ExceptionManager.Manage(ex, cancellationToken, string.Format("https://maps.googleapis.com/maps/api/place/autocomplete/json?input={0}", placeName), "GET");
                    }
               }
            }
            // A blank name, a failed request or no predictions all yield an empty list, never
            // null.
            return new System.Collections.Generic.List<string>();
        }

        public async Task<System.Collections.Generic.IList<Bellalix.Models.Server.Google.Route>> GetRoutes(Position sourceLocation, Position destinationLocation, bool walking = false)
        {
            var httpClient = new HttpClient { Timeout = new TimeSpan(0, 0, App.timeoutTime) };
            httpClient.BaseAddress = new Uri("https://maps.googleapis.com/maps/api/directions/");
            var cancellationToken = new CancellationToken();
            // Starts as empty so the catch block still has a value if the formatting throws.
            var url = string.Empty;
            try
            {
                // InvariantCulture keeps a dot as the decimal separator, so latitude 40.5 never
                // becomes "40,5" under a comma-decimal culture.
                url = string.Format(System.Globalization.CultureInfo.InvariantCulture, "json?&origin={0},{1}&destination={2},{3}&key={4}", sourceLocation.Latitude, sourceLocation.Longitude, destinationLocation.Latitude, destinationLocation.Longitude, googleApiKey);
                if (walking)
                {
                    // Without this flag the request names no mode, and the service's default mode
                    // applies.
                    url = string.Format("{0}&mode=walking", url);
                }
                var httpResponse = await httpClient.GetAsync(url, cancellationToken);
                if (httpResponse.IsSuccessStatusCode)
                {
                    var content = await httpResponse.Content.ReadAsStringAsync();
                    var result = JsonConvert.DeserializeObject<GoogleDirection>(content);
                    // A successful reply returns its routes list as parsed, which is null if the
                    // body parses to null. Failures fall through to an empty list.
                    return result?.routes;
                }
            }
            catch (Exception ex)
            {
                ExceptionManager.Manage(ex, cancellationToken, url, "GET");
            }
            return new System.Collections.Generic.List<Models.Server.Google.Route>();
        }
    }
}
