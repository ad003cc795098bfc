/*
 * Audio post retagged as Radio: AudioPost's constructor runs first, then this one overwrites Audio
 * with Radio.
 */
using Bellalix.Models.Server.AudioAsset;

namespace Bellalix.Models.Views
{
    public class RadioPost : AudioPost
    {
        public RadioPost()
        {
            SocialNetworkType = SocialNetworkType.Radio;
        }
    }
}
