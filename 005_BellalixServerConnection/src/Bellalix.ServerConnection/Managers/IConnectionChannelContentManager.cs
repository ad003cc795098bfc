/*
 * Channel content access on top of the shared IConnectionManager token setup: listing and fetching
 * content, uploading media, deleting, and the void calls Viewed, Like and Unlike.
 */
using Bellalix.Models.Server.Channels;
using System.Collections.Generic;
using System.Threading.Tasks;
using System;
using Bellalix.Models.Server.Channels.NewModels;
using System.Threading;

namespace Bellalix.ServerConnection.Managers
{
    public interface IConnectionChannelContentManager : IConnectionManager
    {
        Task<IEnumerable<ChannelContent>> GetChannelContent(string id);
        /// <summary>
        /// Paged overload: startDate may be null, and quantity sets how many items are requested.
        /// </summary>
        Task<IEnumerable<ChannelContent>> GetChannelContent(string id, DateTime? startDate, int quantity,
            CancellationToken cancellationToken);

        Task<ChannelContent> GetContent(string id, CancellationToken cancellationToken = default);
        /// <summary>
        /// items defaults to null and minimDistance to -1 when omitted; the result is a SaveModel
        /// rather than a bool.
        /// </summary>
        Task<SaveModel> UploadFile(string channelId, MediaItem mediaItem, IEnumerable<MediaItem> items = null, int minimDistance = -1);
        Task<bool> Delele(string id);
        void Viewed(string id);
        void Like(string id);
        void Unlike(string id);
    }
}
