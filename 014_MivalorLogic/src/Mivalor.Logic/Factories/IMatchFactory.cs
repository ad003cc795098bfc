/*
 * Declares a single conversion from a MatchData to a Match, the type that the live feed events
 * carry.
 */
using Bellalix.Models.Server.SocialMedia.CoachingFoot;
using Bellalix.Models.Views;
using Bellalix.Models.Views.FeedEvent;

namespace Mivalor.Logic.Factories
{
	public interface IMatchFactory
	{
		Match Create(MatchData matchData);
	}
}
