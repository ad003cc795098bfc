/*
 * Contract that fetches a channel's data from the networks enabled by the flags, starting from the
 * given dates and capped by maxPostPerToRetreive. It can be cancelled through the token and
 * reports results through OnDataRetrieved as RawSocialData.
 */
using Bellalix.Models.Channels;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Bellalix.Channels.Logic.ChannelLogic.Managers
{
    public interface IChannelDataManager
    {
        event EventHandler<RawSocialData> OnDataRetrieved;

        Task GetData(Channel channel, bool interactWithFacebook, bool interactWithTwitter, bool interactWithInstagram, bool interactWithYoutube, DateTime startDate, DateTime? startDateMivalor, int maxPostPerToRetreive, CancellationToken cancellationToken);
    }
}
