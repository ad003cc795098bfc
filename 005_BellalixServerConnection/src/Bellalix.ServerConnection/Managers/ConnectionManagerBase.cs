/*
 * Base for server managers: subclasses supply the server address and call the protected Get, Post,
 * Put and Delete helpers, which all go through Send. Send checks connectivity and serializes the
 * body as JSON unless it is already HttpContent. It adds a bearer token plus optional country and
 * location headers, sends through a lazily created shared HttpClient, and deserializes the reply
 * into T. Failures in Send are returned as a fresh T whose Error property carries the message. On
 * a 401, the token is refreshed through the token manager and the request is retried once.
 */
using System;
using System.Globalization;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Bellalix.Models.Server.Channels.NewModels;
using Bellalix.Models.Server.Users;
using Bellalix.Services.Analytics;
using Bellalix.Services.Exceptions;
using Bellalix.Utils;
using Bellalix.Utils.AppMessage;
using Bellalix.Utils.LogServices;
using Bellalix.Utils.Tools;
using Newtonsoft.Json;

namespace Bellalix.ServerConnection.Managers
{
    public abstract class ConnectionManagerBase : IConnectionManager
    {
        protected readonly ITokenManager tokenManager;
        protected readonly ILogService logService;
        protected readonly INetworkChecker networkChecker;
        protected readonly ILocalize localize;
        protected readonly IAnalyticsManager analyticsManager;
        protected readonly IUserDialogs userDialogs;
        protected readonly IConsoleWriter consoleWriter;

        private HttpClient httpClient;
        /// <summary>
        /// Current token, set by SetToken and replaced after a successful refresh; Send reads it
        /// for the Authorization header on every request.
        /// </summary>
        private Token token;
        /// <summary>
        /// Sent as X-Country-Code only when non-empty.
        /// </summary>
        private string countryCode;

        protected ConnectionManagerBase(ITokenManager tokenManager, ILogService logService, INetworkChecker networkChecker,
                                        ILocalize localize, IAnalyticsManager analyticsManager, IUserDialogs userDialogs,
                                        IConsoleWriter consoleWriter)
        {
            this.tokenManager = tokenManager;
            this.logService = logService;
            this.networkChecker = networkChecker;
            this.localize = localize;
            this.analyticsManager = analyticsManager;
            this.userDialogs = userDialogs;
            this.consoleWriter = consoleWriter;
        }

        #region IConnectionManager

        public void SetToken(Token token)
        {
            this.token = token;
        }

        public void SetCountryCode(string currentCountryCode)
        {
            countryCode = currentCountryCode;
        }

        /// <summary>
        /// Returns false when there is no access token. Returns true when the token has no expiry
        /// or expires in the future. Otherwise it refreshes only if automaticRefresh is set.
        /// Expires is compared with UtcNow, so it has to be in UTC.
        /// </summary>
        public async Task<bool> CheckTokenExpirationDateAndRefreshIfNecessary(bool automaticRefresh = true)
        {
            if (token?.AccessToken == null)
            {
                return false;
            }

            if (token.Expires == null || token.Expires > DateTime.UtcNow)
            {
                return true;
            }

            return automaticRefresh && await RefreshToken();
        }

        /// <summary>
        /// Replaces the shared client on every call. Send calls this only when no client exists
        /// yet, so the client keeps the server address read at creation until this is called again.
        /// The timeout is App.timeoutTime seconds.
        /// </summary>
        public HttpClient InitializeHttpClient()
        {
            httpClient = new HttpClient
            {
                BaseAddress = new Uri(GetCurrentServerUrl()),
                Timeout = TimeSpan.FromSeconds(App.timeoutTime)
            };
            return httpClient;
        }

        #endregion

        protected abstract string GetCurrentServerUrl();

        protected Task<T> Get<T>(string url, CancellationToken cancellationToken = default)
        {
            return Send<T>(HttpMethod.Get, url, null, cancellationToken, null, null, null, true);
        }

        protected Task<T> Get<T>(string url, double latitude, double longitude, double? altitude,
                                 CancellationToken cancellationToken = default)
        {
            return Send<T>(HttpMethod.Get, url, null, cancellationToken, latitude, longitude, altitude, true);
        }

        protected Task<T> Post<T>(string url, object data = null, CancellationToken cancellationToken = default,
                                  double? latitude = null, double? longitude = null, double? altitude = null)
        {
            return Send<T>(HttpMethod.Post, url, data, cancellationToken, latitude, longitude, altitude, true);
        }

        protected Task<T> Put<T>(string url, object data = null, CancellationToken cancellationToken = default)
        {
            return Send<T>(HttpMethod.Put, url, data, cancellationToken, null, null, null, true);
        }

        protected Task<T> Delete<T>(string url, object data = null, CancellationToken cancellationToken = default)
        {
            return Send<T>(HttpMethod.Delete, url, data, cancellationToken, null, null, null, true);
        }

        /// <summary>
        /// refreshOnUnauthorized is true on the first attempt and false on the retry, which limits
        /// retries to one.
        /// </summary>
        private async Task<T> Send<T>(HttpMethod method, string url, object data, CancellationToken cancellationToken,
                                      double? latitude, double? longitude, double? altitude, bool refreshOnUnauthorized)
        {
            if (!networkChecker.IsNetworkAvailable())
            {
                // Returns before any request is built; the result is a default T carrying this
                // message.
                return Failed<T>("No network connection");
            }

            // Local time taken before sending, used for the timing logged to analytics once the
            // response arrives.
            var startTime = DateTime.Now;
            try
            {
                var request = new HttpRequestMessage(method, url);
                if (data != null)
                {
                    // Callers may pass ready-made HttpContent, such as form data or empty content,
                    // to skip JSON serialization.
                    request.Content = data as HttpContent
                        ?? new StringContent(JsonConvert.SerializeObject(data), Encoding.UTF8, "application/json");
                }

                if (token?.AccessToken != null)
                {
                    request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", token.AccessToken);
                }

                AddHeader(request, "X-Country-Code", countryCode);
                // InvariantCulture keeps a dot as the decimal separator whatever the device
                // locale: 41.5 is sent as "41.5", not "41,5". A null coordinate adds no header.
                AddHeader(request, "X-Latitude", latitude?.ToString(CultureInfo.InvariantCulture));
                AddHeader(request, "X-Longitude", longitude?.ToString(CultureInfo.InvariantCulture));
                AddHeader(request, "X-Altitude", altitude?.ToString(CultureInfo.InvariantCulture));

                // Creates the client on first use if InitializeHttpClient was never called.
                var response = await (httpClient ?? InitializeHttpClient()).SendAsync(request, cancellationToken);
                analyticsManager.LogTimestamp(url, method.Method, 1, startTime);
                var answer = await response.Content.ReadAsStringAsync();

                // Retries once with the refreshed token. A second 401 goes to the failure path
                // because refreshOnUnauthorized is false on the retry.
                if (response.StatusCode == HttpStatusCode.Unauthorized && refreshOnUnauthorized && await RefreshToken())
                {
                    return await Send<T>(method, url, data, cancellationToken, latitude, longitude, altitude, false);
                }

                // Status 426 raises the mandatory update event, but only when the token manager is
                // the concrete TokenManager. The response is still handled as a failure below.
                if ((int)response.StatusCode == 426)
                {
                    (tokenManager as TokenManager)?.MandatoryUpdate();
                }

                if (!response.IsSuccessStatusCode)
                {
                    // The raw response body is reported with the url. The caller's error text is
                    // the code plus the reason phrase, for example "500 Internal Server Error".
                    logService.Report(answer, url);
                    return Failed<T>($"{(int)response.StatusCode} {response.ReasonPhrase}");
                }

                var result = JsonConvert.DeserializeObject<T>(answer);
                // A body of "null" or an empty body deserializes to null for reference types and
                // is turned into a failure result.
                return result == null ? Failed<T>("Empty answer") : result;
            }
            catch (Exception ex)
            {
                // Any exception, cancellation included, is handed to the exception manager with
                // the cancellation token, url and method, then turned into a failure result.
                ExceptionManager.Manage(ex, cancellationToken, url, method.Method);
                return Failed<T>(ex.Message);
            }
        }

        /// <summary>
        /// Returns false when there is no manager or no refresh token, or when the manager returns
        /// null. Only a non-null result replaces the stored token that later requests use.
        /// </summary>
        private async Task<bool> RefreshToken()
        {
            if (tokenManager == null || token?.RefreshToken == null)
            {
                return false;
            }

            var refreshed = await tokenManager.RefreshToken(token);
            if (refreshed == null)
            {
                return false;
            }

            token = refreshed;
            return true;
        }

        private static void AddHeader(HttpRequestMessage request, string name, string value)
        {
            if (!string.IsNullOrEmpty(value))
            {
                request.Headers.Add(name, value);
            }
        }

        /// <summary>
        /// Builds the failure value by reflection, so T needs a public parameterless constructor.
        /// An Error of type ValidationModel gets IsValid false and the message, and Data is set to
        /// null. A string Error gets only the message. Any other T comes back as a blank instance
        /// with no error set.
        /// </summary>
        private static T Failed<T>(string message)
        {
            var result = Activator.CreateInstance<T>();
            var error = typeof(T).GetProperty("Error");
            if (error?.PropertyType == typeof(ValidationModel))
            {
                error.SetValue(result, new ValidationModel { IsValid = false, ErrorMessage = message });
                typeof(T).GetProperty("Data")?.SetValue(result, null);
            }
            else if (error?.PropertyType == typeof(string))
            {
                error.SetValue(result, message);
            }

            return result;
        }
    }
}
