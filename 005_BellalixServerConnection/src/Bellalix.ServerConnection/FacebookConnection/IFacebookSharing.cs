/*
 * Share returns void, so the only outcome a caller can observe through this contract is the
 * OnSharedCompleted event.
 */
using Bellalix.Models.Channels;
using System;

namespace Bellalix.ServerConnection.FacebookConnection
{
    /// <summary>
    /// All three type parameters are contravariant, so an implementation written for base types can
    /// be used where more derived types are expected.
    /// </summary>
    public interface IFacebookSharing<in TChannelView, in TFacebookService, in TFacebookViewHolder>
    {
        event EventHandler OnSharedCompleted;
        void Share(TChannelView channelWindowRenderer, TFacebookService facebookService, TFacebookViewHolder facebookViewHolder);
    }
}
