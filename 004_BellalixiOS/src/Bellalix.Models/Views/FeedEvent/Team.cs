/*
 * Team in a match with an id, name, acronym, coach and line-up list. The strings start empty, and
 * the list exists from construction and cannot be replaced.
 */
using System.Collections.Generic;

namespace Bellalix.Models.Views.FeedEvent
{
    public class Team
    {
        public Team()
        {
            Name = string.Empty;

            Acronym = string.Empty;

            CoachName = string.Empty;

            Linup = new List<string>();
        }

        public int Id { get; set; }

        public string Name { get; set; }

        public string Acronym { get; set; }

        public string CoachName { get; set; }

        public IList<string> Linup { get; private set; }
    }
}
