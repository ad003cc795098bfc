/*
 * Declares a live match feed that is set up with a URL, an update interval and a start and end
 * time, and is halted by Stop. Separate events carry full matches and match time updates.
 */
using System;
using Bellalix.Models.Views.FeedEvent;

namespace Mivalor.Logic.LiveFeed
{
	public interface ILiveFeedManager
	{
		event EventHandler<Match> OnMatchReceived;
		event EventHandler<Match> OnMatchTimeReceived;
		void Initialize(string url, double updateInterval, DateTime startTime, DateTime endTime);
		void Stop();
	}
}
