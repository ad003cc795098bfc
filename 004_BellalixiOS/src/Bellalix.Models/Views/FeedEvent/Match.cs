/*
 * Match state for a live feed: the two teams, stadium, score strings, elapsed-time text and an
 * event list. The teams and the event list cannot be replaced after construction.
 */
using System;
using System.Collections.Generic;

using Bellalix.Models.Views.LiveFeed;

namespace Bellalix.Models.Views.FeedEvent
{
    public class Match
    {
        public Match()
        {
            ElapsedTime = "00:00";

            // Time is stamped in UTC when the object is created; HomeGoals and AwayGoals get no
            // default and stay null until set.
            Time = DateTime.UtcNow;
            HomeTeam = new Team();

            AwayTeam = new Team();

            StadiumName = string.Empty;

            Events = new List<MatchEvent>();
        }

        public string ElapsedTime { get; set; }

        public DateTime Time { get; set; }

        public Team HomeTeam { get; private set; }

        public Team AwayTeam { get; private set; }

        public string StadiumName { get; set; }

        public string HomeGoals { get; set; }

        public string AwayGoals { get; set; }

        public IList<MatchEvent> Events { get; private set; }
    }
}
