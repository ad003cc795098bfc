/*
 * Turns a JSON share link into a ShareClientModel or a tune moji and reports the result through
 * events. Parse stores the deserialized ShareModel and, when the user is logged in, resolves it on
 * a background task; CheckIfWeHaveShareContentPending resolves the stored model again. Parse
 * raises OnBlockScreen with true at its start and with false when resolution ends, fails or is
 * skipped. IsLogged sets the logged-in flag, and the data manager's logout event clears it.
 */
using System;
using System.Threading.Tasks;
using Bellalix.Models.Channels;
using Bellalix.Models.ShareLink;
using Bellalix.Models.Server.TuneMojis;
using Mivalor.Logic.DataLogic;
using Bellalix.ServerConnection.Managers;
using Newtonsoft.Json;
using Bellalix.Models.Server.AudioAsset.Music;
using System.Threading;
using Bellalix.Models.Server.AudioAsset.Podcast;

namespace Mivalor.Logic.Share
{
    public class ShareLinkParser : IShareLinkParser
    {
        public ShareModel ShareModel { get; set; }
        private readonly IDataManager dataManager;
        private readonly IConnectionChannelContentManager channelContentManager;
        private bool isLogged;
        private EventHandler<ShareClientModel> onShareRecived;
        private EventHandler<bool> onBlockScreen;
        private EventHandler<TuneMoji> onShareTuneMojiRecived;
        private IConnectionChannelsManager connectionChannelsManager;
        /// <summary>
        /// Holds the latest non-music content request, so that a newer share cancels the one still
        /// in flight.
        /// </summary>
        private CancellationTokenSource cancellationTokenSource;

        public ShareLinkParser(IDataManager dataManager, IConnectionChannelContentManager channelContentManager, IConnectionChannelsManager connectionChannelsManager)
        {
            this.dataManager = dataManager;
            this.channelContentManager = channelContentManager;
            this.dataManager.OnLogout += Logout;
            this.connectionChannelsManager = connectionChannelsManager;
        }

        public void IsLogged(bool isLogged)
        {
            this.isLogged = isLogged;
        }

        /// <summary>
        /// A JSON error is caught here and lifts the block. The background task starts only after
        /// ShareModel has been replaced, and Parse returns without waiting for it.
        /// </summary>
        public void Parse(string infoLink)
        {
            onBlockScreen?.Invoke(this, true);

            try
            {
                ShareModel = JsonConvert.DeserializeObject<ShareModel>(infoLink);

                Task.Run(async () =>
                {
                    if (isLogged)
                    {
                        await GetShareClientModelOrUnblock();
                    }
                    else
                    {
                        onBlockScreen?.Invoke(this, false);
                    }
                });
            }
            catch
            {
                onBlockScreen?.Invoke(this, false);
            }
        }

        /// <summary>
        /// Starts resolution in the background and returns an already completed task, so awaiting
        /// it does not wait for the share to be resolved. Nothing is raised when the user is not
        /// logged in.
        /// </summary>
        public Task CheckIfWeHaveShareContentPending()
        {
            Task.Run(async () =>
            {
                if (isLogged)
                {
                    await GetShareClientModelOrUnblock();
                }
            });

            return Task.FromResult(0);
        }

        /// <summary>
        /// Any exception during resolution, including one from a null ShareModel, a failed server
        /// call or a non-numeric content id, is swallowed and turned into an unblock.
        /// </summary>
        private async Task GetShareClientModelOrUnblock()
        {
            try
            {
                await GetShareClientModel();
            }
            catch
            {
                onBlockScreen?.Invoke(this, false);
            }
        }

        public async Task GetShareClientModel()
        {
            var shareModel = new ShareClientModel();

            // A parent id of "-2" marks the share as a tune moji whose id is carried in ChannelId.
            // OnShareTuneMojiRecived is raised only when the server returns one, and
            // OnShareRecived is not raised.
            if (ShareModel.ParentId != null && ShareModel.ParentId == "-2")
            {
                var tuneMoji = await connectionChannelsManager.GetTuneMoji(ShareModel.ChannelId);

                if (tuneMoji != null)
                {
                    onShareTuneMojiRecived?.Invoke(this, tuneMoji);
                }

                onBlockScreen?.Invoke(this, false);

                return;
            }

            // If the parent id cannot be resolved to a channel, resolution ends without raising
            // OnShareRecived.
            if (ShareModel.ParentId != null)
            {
                shareModel.ParentChannel = await GetParentChannel();

                if (shareModel.ParentChannel == null)
                {
                    onBlockScreen?.Invoke(this, false);

                    return;
                }
            }

            if (ShareModel.ChannelId != null)
            {
                shareModel.Channel = await GetChannel();

                // A missing channel, or one with id "0", is treated as not found.
                if (shareModel.Channel == null || shareModel.Channel.Id == "0")
                {
                    onBlockScreen?.Invoke(this, false);

                    return;
                }

                // Music, music hotspot and podcast channels take the content id as a number: "42"
                // becomes 42, and a non-numeric id throws.
                if (ChannelIsMusic(shareModel.Channel))
                {
                    if (ShareModel.ChannelContentId != null)
                    {
                        shareModel.ChannelContent = Convert.ToInt64(ShareModel.ChannelContentId);
                    }

                    onShareRecived?.Invoke(this, shareModel);
                }
                else
                {
                    // For other channel types the content is fetched from the server. The previous
                    // request's token is cancelled first, so only the newest request stays
                    // uncancelled.
                    if (ShareModel.ChannelContentId != null)
                    {
                        if (cancellationTokenSource == null)
                        {
                            cancellationTokenSource = new CancellationTokenSource();
                        }
                        else
                        {
                            cancellationTokenSource.Cancel();
                            cancellationTokenSource = new CancellationTokenSource();
                        }

                        shareModel.ChannelContent = await channelContentManager.GetContent(ShareModel.ChannelContentId, cancellationTokenSource.Token);
                    }

                    onShareRecived?.Invoke(this, shareModel);
                }
            }
            else
            {
                // With no channel id, the model is raised holding only its parent channel, if
                // there is one.
                onShareRecived?.Invoke(this, shareModel);
            }

            // Reached after OnShareRecived on all three branches, so subscribers get the model
            // before the block is lifted.
            onBlockScreen?.Invoke(this, false);
        }

        private async Task<Channel> GetParentChannel()
        {
            return await dataManager.GetChannelFromServer(ShareModel.ParentId);
        }

        private async Task<Channel> GetChannel()
        {
            return await dataManager.GetChannelFromServer(ShareModel.ChannelId);
        }

        private bool ChannelIsMusic(Channel channel)
        {
            if (channel.Type == ChannelType.music || channel.Type == ChannelType.music_hotspot || channel.Type == ChannelType.podcast)
            {
                return true;
            }
            return false;
        }

        private void Logout(object sender, EventArgs e)
        {
            isLogged = false;
        }

        event EventHandler<Bellalix.Models.ShareLink.ShareClientModel> IShareLinkParser.OnShareRecived
        {
            add
            {
                this.onShareRecived += value;
            }

            remove
            {
                this.onShareRecived -= value;
            }
        }

        event EventHandler<bool> IShareLinkParser.OnBlockScreen
        {
            add
            {
                this.onBlockScreen += value;
            }

            remove
            {
                this.onBlockScreen -= value;
            }
        }

        event EventHandler<TuneMoji> IShareLinkParser.OnShareTuneMojiRecived
        {
            add
            {
                this.onShareTuneMojiRecived += value;
            }

            remove
            {
                this.onShareTuneMojiRecived -= value;
            }
        }
    }
}
