/*
 * Holds an artist list created empty; the private setter stops outside code from replacing it.
 */
using System.Collections.Generic;

namespace Bellalix.Models.Server.AudioAsset.Music
{
    public class ArtistsList
    {
        public ArtistsList()
        {
            artists = new List<Artist>();
        }
        public IList<Artist> artists { get; private set; } 
    }
}
