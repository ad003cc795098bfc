/*
 * Buzz asset whose constructor only sets BuzzType to Mivalor.
 */
namespace Bellalix.Models.Channels
{
    public class MivalorAsset : BuzzAsset
    {
        public MivalorAsset()
        {
            BuzzType = BuzzTypes.Mivalor;
        }
    }
}
