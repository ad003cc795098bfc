/*
 * Sends HTTP requests to social network endpoints and can deserialize the JSON reply. Send
 * attaches a bearer token when one is given and returns the body on a success status; otherwise it
 * returns null. Failed replies go to the log service, and exceptions go to ExceptionManager. Get
 * builds on Send and turns a null body or a JSON error into null.
 */
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading;
using System.Threading.Tasks;
using Bellalix.Services.Exceptions;
using Bellalix.Utils.LogServices;
using Bellalix.Utils.Tools;
using Newtonsoft.Json;
using XLabs.Ioc;

namespace Bellalix.ServerConnection.Managers
{
    internal static class SocialRequest
    {
        public static async Task<string> Send(HttpMethod method, string url, string bearerToken, CancellationToken cancellationToken)
        {
            try
            {
                // A new HttpClient is made for each call and disposed at the end; its timeout is
                // App.timeoutSocialNetworkTime seconds.
                using (var client = new HttpClient { Timeout = TimeSpan.FromSeconds(App.timeoutSocialNetworkTime) })
                {
                    var request = new HttpRequestMessage(method, url);
                    if (!string.IsNullOrEmpty(bearerToken))
                    {
                        request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", bearerToken);
                    }

                    var response = await client.SendAsync(request, cancellationToken);
                    var answer = await response.Content.ReadAsStringAsync();
                    if (response.IsSuccessStatusCode)
                    {
                        return answer;
                    }

                    // The body of a failed reply is reported together with the URL, then null is
                    // returned below; when no log service resolves, nothing is reported.
                    Resolver.Resolve<ILogService>()?.Report(answer, url);
                }
            }
            catch (Exception ex)
            {
                // Timeouts, cancellation and network errors all land here with the token, URL and
                // method; any that ExceptionManager does not rethrow end in a null result.
                ExceptionManager.Manage(ex, cancellationToken, url, method.Method);
            }

            return null;
        }

        public static async Task<T> Get<T>(string url, CancellationToken cancellationToken, string bearerToken = null) where T : class
        {
            var answer = await Send(HttpMethod.Get, url, bearerToken, cancellationToken);
            try
            {
                return answer == null ? null : JsonConvert.DeserializeObject<T>(answer);
            }
            catch (JsonException ex)
            {
                ExceptionManager.Manage(ex, cancellationToken, url, "GET");
                return null;
            }
        }
    }
}
