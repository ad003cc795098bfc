/*
 * One event in a match timeline with minute, image, explanation, the team involved and line-up
 * strings; every string except Minute starts empty.
 */
namespace Bellalix.Models.Views.LiveFeed
{
    public class MatchEvent
    {
	    public MatchEvent()
	    {
            Image = string.Empty;

            Explanation = string.Empty;

            HomeLineup = string.Empty;

            AwayLineup = string.Empty;
	    }

        public string Minute { get; set; }

        public string Image { get; set; }

        public string Explanation { get; set; }

        public TeamType Team { get; set; }

        public bool IsLineUp { get; set; }

        public string HomeLineup { get; set; }

        public string AwayLineup { get; set; }
    }
}
