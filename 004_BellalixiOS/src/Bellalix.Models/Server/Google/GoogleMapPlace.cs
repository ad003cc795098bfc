/*
 * A list of place predictions, each of which carries only its description text.
 */
using System.Collections.Generic;

namespace Bellalix.Models.Server.Google
{
    public class GoogleMapPlace
    {
        public List<GooglePrediction> predictions { get; set; }
    }

    public class GooglePrediction
    {
        public string description { get; set; }
    }
}
