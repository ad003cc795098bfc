/*
 * Wraps a list of radio lists, created empty so callers can add to it directly.
 */
using System.Collections.Generic;

namespace Bellalix.Models.Server.AudioAsset.Radio
{
    public class RadioListsList
    {
        public RadioListsList()
        {
            Radiolists = new List<RadioList>();
        }
        public IList<RadioList> Radiolists { get; set; }
    }
}
