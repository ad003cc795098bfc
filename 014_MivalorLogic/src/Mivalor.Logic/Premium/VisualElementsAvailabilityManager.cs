/*
 * Default visibility policy: every visual feature check returns true and SetUp ignores its data.
 * The virtual checks can be overridden, but IsRepeatVisible is not virtual and always returns
 * true.
 */
using Bellalix.Models.Channels;

namespace Mivalor.Logic.Premium
{
    public class VisualElementsAvailabilityManager : IVisualElementsAvailabilityManager
    {
        public void SetUp(DataStorage dataStorage)
        {

        }

        public virtual bool IsBackVisible()
        {
            return true;
        }

        public virtual bool IsOffllineModeAvailable(string channelId)
        {
            return true;
        }

        public virtual bool IsShuffleAllowed()
        {
            return true;
        }

        public bool IsRepeatVisible()
        {
            return true;
        }

        public virtual bool IsLyricsAvailable()
        {
            return true;
        }
    }
}
