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
		Penalty = 6
	}

    public enum StatusGameType
    {
        NotPlayed = 2,
        Played = 3,
        FirstHalf = 4,
        HalfTimeBreak = 5,
        SecondHalf = 6
    }
}
