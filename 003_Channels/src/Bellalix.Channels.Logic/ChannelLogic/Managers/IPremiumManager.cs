/*
 * Contract for premium access checks on a channel, based on a package list given through
 * SetPackages, plus a music access type for a channel.
 */
using Bellalix.Models.Channels;
using Bellalix.Models.Server.Channels;
using System.Collections.Generic;

namespace Bellalix.Channels.Logic.ChannelLogic.Managers
{
    public interface IPremiumManager
    {
        bool CheckIfIHaveAccess(Channel channel);

        void SetPackages(IList<Package> packagesList);

        MusicAccessTypeId CheckPlusPremiumAccessAll(Channel channel);
    }
}
