/*
 * Match event and match status codes, with alias names sharing earlier values.
 */
using Newtonsoft.Json;
    
namespace Bellalix.Models.Server.SocialMedia.CoachingFoot
{
    public enum StatiscticsType
	{	
		YellowCard = 1,
		SecondYellowCard = 2,
		RedCard = 3,
		Goal = 4,
		Substitution = 5,
		Penalty = 6,
		Yellow = YellowCard,
		SecondYellow = SecondYellowCard,
		DirectRed = RedCard
	}

    /// <summary>
    /// Values do not follow match order: NotPlayed is 2, Played 3 and FirstHalf 4. Ended and
    /// Finished_Full_Time both equal Played.
    /// </summary>
    public enum StatusGameType
    {
        NotPlayed = 2,
        Played = 3,
        FirstHalf = 4,
        HalfTimeBreak = 5,
        SecondHalf = 6,
        Postponed,
        Match_Ongoing,
        ToCome = NotPlayed,
        Ended = Played,
        Half_Time = HalfTimeBreak,
        Finished_Full_Time = Played
    }
}
