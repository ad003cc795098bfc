/*
 * Abstract base for social network managers, where T is the type each response is parsed into.
 * GetData delivers results through the onDataRetrieved event rather than a return value, and
 * raises it with default(T) on any failure, so subscribers must handle default. PostData and
 * DeleteData return true only for a 200 OK reply. Every request uses a new HttpClient with a
 * timeout of App.timeoutSocialNetworkTime seconds, logs its timing through
 * analyticsManager.LogTimestamp and reports non-OK bodies to logService. Subclasses supply Login
 * and Identity and set isLogged. The events are exposed by explicit interface implementation over
 * protected delegate fields, so subclasses can raise them directly.
 */
using System;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Bellalix.Models.Channels;
using Bellalix.Models.ServerConnection.Server;
using Bellalix.Models.Server.SocialMedia.Facebook;
using Bellalix.Models.Server.Users;
using Bellalix.Services.Analytics;
using Bellalix.Services.Exceptions;
using Bellalix.Utils;
using Bellalix.Utils.AppMessage;
using Bellalix.Utils.LogServices;
using Bellalix.Utils.Tools;
using Newtonsoft.Json;
using XLabs.Ioc;

namespace Bellalix.ServerConnection.Managers
{
	public abstract class SocialManagerBase<T> : ISocialManager<T>
    {
        /// <summary>
        /// Only read here through IsLogged; subclasses set it when login completes.
        /// </summary>
        protected bool isLogged;
        protected EventHandler<T> onDataRetrieved;
        protected EventHandler<BuzzAsset> onCommentsRetrieved;
        protected EventHandler<SocialConnection> onLogin;

        protected ILogService logService;
        protected readonly IAnalyticsManager analyticsManager;
        protected readonly ILocalize localize;
        protected readonly IUserDialogs userDialogs;
        protected readonly IConsoleWriter consoleWriter; 
        protected Operations.ISocialLogin socialLogin;
        
        protected SocialManagerBase(ILogService logService,
		                            Operations.ISocialLogin socialLogin, 
		                            IAnalyticsManager analyticsManager)
        {
            this.logService = logService;
            this.socialLogin = socialLogin;
            // These two come from the XLabs Resolver rather than the constructor, so both must be
            // registered before any subclass is built.
            this.userDialogs = Resolver.Resolve<IUserDialogs>();
            this.consoleWriter = Resolver.Resolve<IConsoleWriter>();
            this.analyticsManager = analyticsManager;
        }

        public abstract void Login(object channelWindowRenderer);

        public bool IsLogged()
        {
            return isLogged;
        }

        public virtual void SetCurrentAccount(Identity identity)
        {
            Identity = identity;
        }

        /// <summary>
        /// The provider is "Facebook" for the Facebook subscription type and "Instagram" for every
        /// other type.
        /// </summary>
        protected virtual SocialConnection CreateConnection(string userToken, Models.Server.Channels.ChannelSubscriptionTypes type)
        {
            return new SocialConnection
                {
					Provider = type == Models.Server.Channels.ChannelSubscriptionTypes.Facebook ? "Facebook" : "Instagram", 
                    Token = userToken,
                };
        }

		protected abstract Identity Identity { get; set; }

        /// <summary>
        /// Reads url and raises onDataRetrieved once with the parsed result, or with default(T) on
        /// failure. lastDate switches on the Facebook freshness filter below.
        /// </summary>
        protected async Task GetData(string url, 
                                     CancellationToken cancellationToken,
                                     DateTime? lastDate = null)
        {            
            try
            {
				using (var client = new HttpClient())
                {
                    // The base address is the full URL, and the same absolute URL is also passed
                    // to GetAsync.
                    client.BaseAddress = new Uri(url);
                    client.Timeout = new TimeSpan(0, 0, App.timeoutSocialNetworkTime);
					var startTime = DateTime.Now;
                    var response = await client.GetAsync(url, cancellationToken);
					// Timing is logged only when a response arrives; exceptions skip this call.
					analyticsManager.LogTimestamp(url, "GET", 1, startTime);
					if (response.StatusCode == System.Net.HttpStatusCode.OK)
					{
						var result = JsonConvert.DeserializeObject<T>(await response.Content.ReadAsStringAsync());
						// With lastDate set, the result is delivered only if T is a FacebookPage
						// with posts and its first post, parsed and converted to UTC, is earlier
						// than lastDate. For example, lastDate 10:00 UTC and a first post at 09:00
						// delivers the page, while 11:00 yields default(T). Any other T yields
						// default(T).
						if (lastDate.HasValue)
						{
							var facebookPage = result as FacebookPage;
							if (facebookPage != null && facebookPage.Posts != null && facebookPage.Posts.Data.Any())
							{
								var lastPostCreateTime = DateTime.Parse(facebookPage.Posts.Data[0].Created_Time).ToUniversalTime();
								if (lastPostCreateTime < lastDate)
								{
									onDataRetrieved(this, result);
								}
								else
								{
									onDataRetrieved(this, default(T));
								}
							}
							else
							{
								onDataRetrieved(this, default(T));
							}
						}
						else
						{
							onDataRetrieved(this, result);
						}
					}
					else
					{
						// A non-OK body is reported with the URL before subscribers get
						// default(T).
						var message = await response.Content.ReadAsStringAsync();
	                    logService.Report(message, url);
	                    onDataRetrieved(this, default(T));
					}
                }
            }
            catch (Exception ex)
            {
                // Any exception, including timeout or cancellation, is handed to the exception
                // manager and then reported to subscribers as default(T).
                ExceptionManager.Manage(ex, cancellationToken, url, "GET");
                onDataRetrieved(this, default(T));
            }
        }

        /// <summary>
        /// Same request with no cancellation and no date filter, so any successful result is
        /// delivered.
        /// </summary>
        protected async Task GetData(string url)
        {
            await GetData(url, default(CancellationToken), null);
        }

        protected Task<bool> PostData(HttpContent httpContent, string url)
        {
            return PostData(httpContent, url, default(CancellationToken));
        }

        protected async Task<bool> PostData(HttpContent httpContent, string url, CancellationToken cancellationToken)
        {
            using (var client = new HttpClient())
            {
                // The post targets an empty relative path, so it goes to url itself.
                client.BaseAddress = new Uri(url);
                client.Timeout = new TimeSpan(0, 0, App.timeoutSocialNetworkTime);
                try
                {
					var startTime = DateTime.Now;
                    var responseMessage = await client.PostAsync(string.Empty, httpContent, cancellationToken);
					analyticsManager.LogTimestamp(url, "POST", 1, startTime);
                    var responseText = await responseMessage.Content.ReadAsStringAsync();
                    consoleWriter.Write(responseText);
                    // Only 200 counts as success, so a 201 or 204 reply returns false.
                    if (responseMessage.StatusCode != System.Net.HttpStatusCode.OK) {
						var message = await responseMessage.Content.ReadAsStringAsync();
						logService.Report(message, url);
					}
                    return responseMessage.StatusCode == System.Net.HttpStatusCode.OK;
                }
                catch (Exception ex)
                {
                    ExceptionManager.Manage(ex, cancellationToken, url, "POST");
                }
                // Reached only after an exception has been handed to the exception manager.
                return false;
            }
        }

        protected async Task<bool> DeleteData(string url)
        {
            using (var client = new HttpClient())
            {
                client.BaseAddress = new Uri(url);
                client.Timeout = new TimeSpan(0, 0, App.timeoutSocialNetworkTime);
                // The default token means a delete can only end by completing, failing or timing
                // out.
                var cancellationToken = default (CancellationToken);
                try
                {
					var startTime = DateTime.Now;
                    var responseMessage = await client.DeleteAsync(string.Empty, cancellationToken);
					analyticsManager.LogTimestamp(url, "DELETE", 1, startTime);
                    var responseText = await responseMessage.Content.ReadAsStringAsync();
                    consoleWriter.Write(responseText);
					if (responseMessage.StatusCode != System.Net.HttpStatusCode.OK)
					{
                    	var message = await responseMessage.Content.ReadAsStringAsync();
                    	logService.Report(message, url);
					}
					return responseMessage.StatusCode == System.Net.HttpStatusCode.OK;
                }
                catch (Exception ex)
                {
                    ExceptionManager.Manage(ex, cancellationToken, url, "DELETE");
                }
                return false;
            }
        }

        /// <summary>
        /// Continuation for a request task; being async void, its caller cannot await it. A faulted
        /// or cancelled task logs its exception, if any, and raises default(T). Otherwise the body
        /// is parsed into T and raised.
        /// </summary>
        protected async void OnHttpResponse(Task<HttpResponseMessage> task)
        {
            if (task.Status != TaskStatus.RanToCompletion)
            {
                if (task.Exception != null)
                {
                    logService.Report(task.Exception, "");
                }
                onDataRetrieved(this, default(T));
                return;
            }

            var result = JsonConvert.DeserializeObject<T>(await task.Result.Content.ReadAsStringAsync());
            onDataRetrieved(this, result);
        }
        #region ISocialManager implementation

        /// <summary>
        /// Subscribing through the interface adds to the protected field, so subclass code can
        /// invoke it directly.
        /// </summary>
        event EventHandler<T> ISocialManager<T>.OnDataRetrieved
        {
            add { onDataRetrieved += value; }
            remove { onDataRetrieved -= value; }
        }

        event EventHandler<SocialConnection> ISocialManager<T>.OnLogin
        {
            add { onLogin += value; }
            remove { onLogin -= value; }
        }

        event EventHandler<BuzzAsset> ISocialManager<T>.OnCommentsRetrieved 
        {
            add { onCommentsRetrieved += value; }
            remove { onCommentsRetrieved -= value; }
        }
        #endregion

    }
}
