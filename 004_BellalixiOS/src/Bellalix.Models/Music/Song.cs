/*
 * Song lyrics kept both as one full text and as a list of timed sentences; CurrentSentences holds
 * three neighbouring lines, each empty rather than null by default.
 */
using System.Collections.Generic;

namespace Bellalix.Models.Music
{
    public class Song
    {
        public Song()
        {
            Lyrics = new List<Sentence>();
        }

        public string FullLyrics { get; set; }

        public IList<Sentence> Lyrics { get; set; }
    }

    public class CurrentSentences
    {
        public CurrentSentences()
        {
            Previous = string.Empty;
            Current = string.Empty;
            Following = string.Empty;
        }

        public string Previous { get; set; }

        public string Current { get; set; }

        public string Following { get; set; }
    }
}
