/*
 * One timed lyric line: the lyric text and the millisecond value tied to it.
 */
using Newtonsoft.Json;

namespace Bellalix.Models.Music
{
    public class Sentence
    {
        public int Milliseconds { get; set; }

        public string Lyrics { get; set; }
    }
}
