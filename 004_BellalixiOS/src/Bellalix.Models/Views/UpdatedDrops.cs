/*
 * Change set of drops to add and to remove; both lists exist from construction and can be filled
 * but not replaced.
 */
using System.Collections.Generic;

using Bellalix.Models.Channels;

namespace Bellalix.Models.Views
{
    public class UpdatedDrops
    {
        public UpdatedDrops()
        {
            DropsToAdd = new List<Drop>();
            DropsToRemove = new List<Drop>();
        }

        public IList<Drop> DropsToAdd { get; private set; } 

        public IList<Drop> DropsToRemove { get; private set; }
    }
}
