/*
 * Describes one match result. MatchData wraps a success flag and a Data record, which gathers
 * match details, team rankings, both lineups, timed statistics and related news. Every list and
 * nested object starts null, since no constructor sets them.
 */
using System.Collections.Generic;

namespace Bellalix.Models.Server.SocialMedia.CoachingFoot
{
    public class MatchData
    {
        /// <summary>
        /// A bool here, unlike MatchDetails.Status, which is a StatusGameType.
        /// </summary>
        public bool Status { get; set; }
        public Data Data { get; set; }
    }

    public class MatchDetails
    {
        /// <summary>
        /// Int team references, the same type as StatisticMatch.Ref_Team.
        /// </summary>
        public int Ref_team_home { get; set; }
        public int Ref_team_away { get; set; }
        /// <summary>
        /// Dates, scores and halftime starts are kept as strings, so any comparison or arithmetic
        /// needs parsing first.
        /// </summary>
        public string Date_game { get; set; }
        public string Name_team_home { get; set; }
        public string Name_team_away { get; set; }
        public string Full_name_team_home { get; set; }
        public string Full_name_team_away { get; set; }
        public string Name_matchday_type { get; set; }
        public string Goal_home_team { get; set; }
        public string Goal_away_team { get; set; }
        public string Home_coach { get; set; }
        public string Away_coach { get; set; }
        public string Stadiums_name { get; set; }
        public string Referee1 { get; set; }
        public string Referee2 { get; set; }
        public string Referee3 { get; set; }
        public StatusGameType Status { get; set; }
        public string Start_halftime_1 { get; set; }
        public string Start_halftime_2 { get; set; }
        public string Description_Status { get; set; }
    }

    public class Team
    {
        /// <summary>
        /// Points are a string while rank is an int.
        /// </summary>
        public string Pts { get; set; }
        public int Rank { get; set; }
    }

    public class RankTeam
    {
        public Team Away_team { get; set; }
        public Team Home_team { get; set; }
    }

    /// <summary>
    /// The player id is a string, while team references elsewhere in this file are ints.
    /// </summary>
    public class Linup
    {
        public string Id_player { get; set; }
        public string Firstname { get; set; }
        public string Lastname { get; set; }
        public string Player_position { get; set; }
    }

    public class StatisticMatch
    {
        public int Ref_Team { get; set; }
        /// <summary>
        /// Minute is a string, so ordering events by it is textual unless it is parsed: "10" sorts
        /// before "9".
        /// </summary>
        public string Minute { get; set; }
        public StatiscticsType Type { get; set; }
        public string Type_name { get; set; }
        public string Player_name { get; set; }
        public string Player_assisit { get; set; }
        public string Player_in { get; set; }
        public string Player_out { get; set; }
        public string Player_caused { get; set; }
        public string Player_commited { get; set; }
        public string Player_kicked { get; set; }
        public string Player_saved { get; set; }
        public string Type_penalty { get; set; }
        public string Comments { get; set; }
        public string Type_goal { get; set; }
    }

    public class RelatedNew
    {
        public string Id_news { get; set; }
        /// <summary>
        /// Date stays a string and is not parsed here.
        /// </summary>
        public string Date { get; set; }
        public string Photo { get; set; }
        public string Title_news { get; set; }
        public string Alias_news { get; set; }
    }

    /// <summary>
    /// Shares its name with the Data class in the Youtube namespace, so code that imports both must
    /// qualify it.
    /// </summary>
    public class Data
    {
        public MatchDetails Match_details { get; set; }
        public RankTeam Rank_team { get; set; }
        public List<Linup> Home_linup { get; set; }
        public List<Linup> Away_linup { get; set; }
        public List<StatisticMatch> Statistic_match { get; set; }
        public List<RelatedNew> Related_news { get; set; }
    }
}
