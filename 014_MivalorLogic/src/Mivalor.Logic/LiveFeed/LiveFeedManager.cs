/*
 * Polls a live match feed and keeps a ticking match clock for listeners. Initialize stores the URL
 * and end time, creates a polling timer and a one-second timer, fetches once and starts polling.
 * Each poll GETs the feed, deserializes it to MatchData, turns it into a Match via the match
 * factory and raises OnMatchReceived. The one-second timer reads the stored MatchData and Match,
 * sets Match.ElapsedTime from the match status and raises OnMatchTimeReceived. Once the end time
 * has passed, polling stops and the clock timer halts itself.
 */
using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Bellalix.Models.Server.SocialMedia.CoachingFoot;
using Bellalix.Models.Views.FeedEvent;
using Bellalix.Services.Exceptions;
using Bellalix.Utils.LogServices;
using Bellalix.Utils.Tools;
using Newtonsoft.Json;
using Mivalor.Logic.Factories;
using XLabs.Ioc;


namespace Mivalor.Logic.LiveFeed
{
	public class LiveFeedManager : ILiveFeedManager
	{
		private readonly IMatchFactory matchFactory;
		private readonly ISharedTimer timer;
		private readonly ISharedTimer secondTimer;
		private readonly ILogService logService;
		private readonly IAuxiliarMethods auxiliarMethods;
		private string url;
		private DateTime endTime;
		private EventHandler<Match> onMatchReceived;
		private EventHandler<Match> onMatchTimeReceived;
		private Match match;
		private MatchData matchData;

		public LiveFeedManager(ILogService logService, IMatchFactory matchFactory, IAuxiliarMethods auxiliarMethods)
		{
			this.logService = logService;
			this.matchFactory = matchFactory;
			this.auxiliarMethods = auxiliarMethods;
			// Both timers come from the service resolver, and their handlers are attached only
			// here, so after Stop detaches them this instance does not get them back.
			timer = Resolver.Resolve<ISharedTimer>();
			secondTimer = Resolver.Resolve<ISharedTimer>();
			timer.Elapsed += OnElapsed;
			secondTimer.Elapsed += SecondsElapsed;
		}

		public void Initialize(string url, double updateInterval, DateTime startTime, DateTime endTime)
		{
			this.url = url;
			this.endTime = endTime;
			timer.Create(updateInterval, true);
			secondTimer.Create(1000, true);
			// The first fetch starts before the polling timer, so data is requested at once
			// instead of after the first interval; the returned task is not awaited.
			AskForData();
			timer.Start();
		}

		public void Stop()
		{
			timer.Stop();
			timer.Elapsed -= OnElapsed;
			secondTimer.Elapsed -= SecondsElapsed;
		}

		/// <summary>
		/// Each tick refreshes while the end time is still ahead in UTC; after that, Stop ends
		/// polling and detaches both handlers.
		/// </summary>
		private void OnElapsed(object sender, EventArgs e)
		{
			if (endTime > DateTime.UtcNow)
			{
				AskForData();
			}
			else
			{
				Stop();
			}
		}

		private void SecondsElapsed(object sender, EventArgs e)
		{
			// Past the end time the clock timer is stopped, but this tick still writes ElapsedTime
			// below.
			if (endTime < DateTime.UtcNow)
				secondTimer.Stop();

			if (matchData != null && match != null)
			{
				if (matchData.Data.Match_details.Status == StatusGameType.Postponed)
				{
					match.ElapsedTime = "-- : --";
				}
				else if (matchData.Data.Match_details.Status == StatusGameType.Half_Time && !string.IsNullOrWhiteSpace(matchData.Data.Match_details.Start_halftime_2))
				{
					var startTimeOriginal = DateTime.Parse(matchData.Data.Match_details.Start_halftime_2);
					var startTime = auxiliarMethods.ToUTC(startTimeOriginal, "Africa/Tunis");
					var timeSpan = DateTime.UtcNow - startTime;
					match.ElapsedTime = string.Format("{0:00} : {1:00}", timeSpan.Minutes + 45, timeSpan.Seconds);
				}
				else if (matchData.Data.Match_details.Status == StatusGameType.Finished_Full_Time)
				{
					match.ElapsedTime = "45:00";
				}
				else if (matchData.Data.Match_details.Status == StatusGameType.Match_Ongoing && !string.IsNullOrWhiteSpace(matchData.Data.Match_details.Start_halftime_1))
				{
					var startTimeOriginal = DateTime.Parse(matchData.Data.Match_details.Start_halftime_1);
					var startTime = auxiliarMethods.ToUTC(startTimeOriginal, "Africa/Tunis");
					var timeSpan = DateTime.UtcNow - startTime;
					match.ElapsedTime = string.Format("{0:00} : {1:00}", timeSpan.Minutes, timeSpan.Seconds);
				}
				else
				{
					match.ElapsedTime = "90:00";
				}

				onMatchTimeReceived?.Invoke(this, match);
			}
		}

		private async Task AskForData()
		{
			// Each poll uses its own client whose BaseAddress is the feed URL, so the GET on an
			// empty relative path requests that URL; the timeout is App.timeoutTime seconds.
			using (HttpClient httpClient = new HttpClient())
			{
				httpClient.BaseAddress = new Uri(url);
				httpClient.Timeout = new TimeSpan(0, 0, App.timeoutTime);
				var cancellationToken = new CancellationToken();
				try
				{
					var response = await httpClient.GetAsync(string.Empty, cancellationToken);
					// A non-success status is ignored: the previous matchData and match stay and
					// no event is raised.
					if (response.IsSuccessStatusCode)
					{
						var content = await response.Content.ReadAsStringAsync();
						// The clock timer is paused while matchData and match are replaced and
						// listeners get the new match, then it is resumed.
						secondTimer.Stop();
						matchData = JsonConvert.DeserializeObject<MatchData>(content);
						match = matchFactory.Create(matchData);
						onMatchReceived?.Invoke(this, match);
						secondTimer.Start();
					}
				}
				catch (Exception e)
				{
					ExceptionManager.Manage(e, cancellationToken, url, "GET");
				}
			}
		}

		/// <summary>
		/// Explicit implementation: listeners can subscribe only through ILiveFeedManager.
		/// </summary>
		event EventHandler<Match> ILiveFeedManager.OnMatchReceived
		{
			add { onMatchReceived += value; }
			remove { onMatchReceived -= value; }
		}

		event EventHandler<Match> ILiveFeedManager.OnMatchTimeReceived
		{
			add { onMatchTimeReceived += value; }
			remove { onMatchTimeReceived -= value; }
		}
	}
}
