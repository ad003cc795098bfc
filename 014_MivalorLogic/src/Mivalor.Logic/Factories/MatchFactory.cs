/*
 * Builds a view Match from a server MatchData payload. It copies stadium, score and team details,
 * turns each lineup into "First Last" strings, and assembles a timeline of MatchEvent entries.
 * Create fills in team ids before converting statistics, because CreateStatistics decides home or
 * away by comparing each event's team reference with HomeTeam.Id. The finished Events list holds
 * the statistics in reverse order with the lineup event at the end. An ended match also gets an
 * extra minute-90 event at the front.
 */
using Bellalix.Models.Server.SocialMedia.CoachingFoot;
using Bellalix.Models.Views;
using Bellalix.Models.Views.FeedEvent;
using Bellalix.Models.Views.LiveFeed;
using System.Collections.Generic;
using System;

namespace Mivalor.Logic.Factories
{
    public class MatchFactory : IMatchFactory
    {
        public Match Create(MatchData matchData)
        {
            var match = new Match { StadiumName = matchData.Data.Match_details.Stadiums_name };
            CheckMatchStatus(matchData, match);
            // Acronyms are stored upper-cased, so "psg" becomes "PSG". A null team name throws
            // here.
            match.HomeTeam.Acronym = matchData.Data.Match_details.Name_team_home.ToUpper();
            match.HomeTeam.CoachName = matchData.Data.Match_details.Home_coach;
            match.HomeTeam.Name = matchData.Data.Match_details.Full_name_team_home;
            match.HomeTeam.Id = matchData.Data.Match_details.Ref_team_home;
            match.AwayTeam.Acronym = matchData.Data.Match_details.Name_team_away.ToUpper();
            match.AwayTeam.CoachName = matchData.Data.Match_details.Away_coach;
            match.AwayTeam.Name = matchData.Data.Match_details.Full_name_team_away;
            match.AwayTeam.Id = matchData.Data.Match_details.Ref_team_away;

            // Lineups are filled before CreateLineupString, which reads them to build the lineup
            // text.
            CreateLinUps(matchData.Data.Home_linup, match.HomeTeam.Linup);
            CreateLinUps(matchData.Data.Away_linup, match.AwayTeam.Linup);

            // Each statistic is inserted at index 0, which reverses the server order. Goals listed
            // at minutes 10 then 55 end up as [55, 10].
            foreach (StatisticMatch statistic in matchData.Data.Statistic_match)
            {
                match.Events.Insert(0, CreateStatistics(statistic, match));
            }

            // The lineup event is appended after the statistics, so it sits last in Events.
            CreateLineupString(match);

            // For a finished match, a bare event with minute "90" and no image or explanation goes
            // in front of every other event.
            if (matchData.Data.Match_details.Status == StatusGameType.Ended)
            {
                var matchEvent = new MatchEvent { Minute = "90" };
                match.Events.Insert(0, matchEvent);
            }

            return match;
        }

        private void CheckMatchStatus(MatchData matchData, Match match)
        {
            // A match still to come shows "-" for both scores instead of the server goal values.
            // Every other status copies the server values.
            if (matchData.Data.Match_details.Status == StatusGameType.ToCome)
            {
                match.HomeGoals = match.AwayGoals = "-";
                return;
            }

            match.HomeGoals = matchData.Data.Match_details.Goal_home_team;
            match.AwayGoals = matchData.Data.Match_details.Goal_away_team;
        }

        private void CreateLinUps(IList<Linup> linupList, IList<string> lineUp)
        {
            foreach (Linup linUp in linupList)
            {
                // Each player becomes "Firstname Lastname". An empty part still leaves the
                // separating space.
                lineUp.Add(string.Format("{0} {1}", linUp.Firstname, linUp.Lastname));
            }
        }

        private void CreateLineupString(Match match)
        {
            // Marked IsLineUp with minute "0" so it can be told apart from statistic events.
            var lineup = new MatchEvent { IsLineUp = true, Minute = "0" };
            foreach (string player in match.HomeTeam.Linup)
            {
                // Every name is followed by Environment.NewLine, so the text ends with a line
                // break. Two players give "A B" newline "C D" newline.
                lineup.HomeLineup = string.Format("{0}{1}{2}", lineup.HomeLineup, player, Environment.NewLine);
            }

            foreach (string player in match.AwayTeam.Linup)
            {
                lineup.AwayLineup = string.Format("{0}{1}{2}", lineup.AwayLineup, player, Environment.NewLine);
            }

            match.Events.Add(lineup);
        }

        private MatchEvent CreateStatistics(StatisticMatch statisticsMatch, Match match)
        {
            // A Type not listed below still yields an event with its minute and side, but with no
            // Explanation or Image.
            var matchEvent = new MatchEvent { Minute = statisticsMatch.Minute };

            switch (statisticsMatch.Type)
            {
                case StatiscticsType.Goal:
                    matchEvent.Explanation = statisticsMatch.Player_name;
                    matchEvent.Image = GeneralOperation.ToCurrentPlatform("icGoal");
                    break;
                case StatiscticsType.DirectRed:
                    matchEvent.Explanation = statisticsMatch.Player_name;
                    matchEvent.Image = GeneralOperation.ToCurrentPlatform("icRedCard");
                    break;
                case StatiscticsType.SecondYellow:
                    matchEvent.Explanation = statisticsMatch.Player_name;
                    matchEvent.Image = GeneralOperation.ToCurrentPlatform("icSecondYellowCard");
                    break;
                case StatiscticsType.Yellow:
                    matchEvent.Explanation = statisticsMatch.Player_name;
                    matchEvent.Image = GeneralOperation.ToCurrentPlatform("icYellowCard");
                    break;
                case StatiscticsType.Substitution:
                    // Shows the incoming player on the first line and the outgoing player on the
                    // second.
                    matchEvent.Explanation = string.Format("{0}{1}{2}", statisticsMatch.Player_in, Environment.NewLine, statisticsMatch.Player_out);
                    matchEvent.Image = GeneralOperation.ToCurrentPlatform("icChangePlayer");
                    break;
                case StatiscticsType.Penalty:
                    matchEvent.Explanation = statisticsMatch.Player_caused;
                    matchEvent.Image = GeneralOperation.ToCurrentPlatform("icPenalti");
                    break;
            }

            // Any Ref_Team that differs from the home id, including an empty one, is treated as
            // the away team.
            matchEvent.Team = statisticsMatch.Ref_Team == match.HomeTeam.Id ? TeamType.LocalTeam : TeamType.AwayTeam;

            return matchEvent;
        }
    }
}
