/*
 * Holds one track-play record: when it played, how long, both track ids, the user, a transaction
 * id and whether the play was offline.
 */
using System;

namespace Bellalix.Models.Analytics.Music
{
    public class PlayTrackAnalytics
    {
        public DateTime Time { get; set; }

        public string ExternalTrackId { get; set; }

        public int Duration { get; set;}

        public string Txid { get; set; }

        public bool Offline { get; set; }

        public int UserId { get; set; }

        public long TrackId { get; set;}
    }
}
