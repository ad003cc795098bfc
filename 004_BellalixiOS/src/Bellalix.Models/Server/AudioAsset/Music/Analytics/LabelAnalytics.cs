/*
 * Pairs a long duration with a DateTime; no unit is fixed by this code.
 */
using System;

namespace Bellalix.Models.Server.AudioAsset.Music.Analytics
{
    public class LabelAnalytics
    {
        public long Duration { get; set; }
        public DateTime Time { get; set; }
    }
}
