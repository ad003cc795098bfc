/*
 * Defines three result wrappers of the same shape, each pairing an Error string with a list of
 * predictive items of a different type. Each constructor creates its Data list empty, so callers
 * can iterate it without a null check, while Error stays null until set.
 */
using System.Collections.Generic;
using Bellalix.Models.Server.Predictive;

namespace Bellalix.Models.Server.Channels
{
    public class PredictiveDataRadioPodcast
    {
        public PredictiveDataRadioPodcast()
        {
            Data = new List<PredictiveItemRadioPodcast>();
        }

        public string Error { get; set; }
        public IList<PredictiveItemRadioPodcast> Data { get; set; }
    }

    public class PredictiveDataMusic
    {
        public PredictiveDataMusic()
        {
            Data = new List<PredictiveItemMusic>();
        }

        public string Error { get; set; }
        public IList<PredictiveItemMusic> Data { get; set; }
    }

    public class PredictiveDataTunemoji
    {
        public PredictiveDataTunemoji()
        {
            Data = new List<PredictiveItemTunemoji>();
        }

        public string Error { get; set; }
        public IList<PredictiveItemTunemoji> Data { get; set; }
    }
}
