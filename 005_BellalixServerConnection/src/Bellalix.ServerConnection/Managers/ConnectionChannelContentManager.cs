/*
 * Talks to the channel server about channel content: it reads content lists and single items,
 * uploads media as a multipart POST, marks items viewed, liked or unliked, and deletes them.
 * Requests go through the Get, Post and Delete helpers inherited from ConnectionManagerBase, and
 * relative operations resolve against the base URL returned by GetCurrentServerUrl. UploadFile
 * builds its query in a fixed order: media-type path, optional profileType, title and description,
 * then optional minDistance. Each helper checks for "?" to pick "?" or "&" as its separator. Every
 * reply is unwrapped from the Data member of a GenericModel.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading;
using Bellalix.Models.Server.Channels;
using Bellalix.ServerConnection.Operations;
using Bellalix.Utils.LogServices;
using System.IO;
using System.Threading.Tasks;
using Bellalix.Models.Server.Channels.NewModels;
using Bellalix.Models.Channels;
using Bellalix.Services.Analytics;
using Bellalix.Utils;
using Bellalix.Utils.AppMessage;
using Bellalix.Utils.Tools;

namespace Bellalix.ServerConnection.Managers
{
    public class ConnectionChannelContentManager : ConnectionManagerBase, IConnectionChannelContentManager
    {
        /// <summary>
        /// Opens the local file streams for upload parts and supplies the Content-Disposition type
        /// they carry.
        /// </summary>
        private readonly IFileStreamCreator fileStreamCreator;

        public ConnectionChannelContentManager(ITokenManager tokenManager,
            ILogService logService, 
            INetworkChecker networkChecker,
            IFileStreamCreator fileStreamCreator,
            ILocalize localize,
			IAnalyticsManager analyticsManager,
			IUserDialogs userDialogs,
			IConsoleWriter consoleWriter)
            : base(tokenManager, logService, networkChecker, localize, analyticsManager, userDialogs, consoleWriter)
        {
            this.fileStreamCreator = fileStreamCreator;
        }

        public async Task<IEnumerable<ChannelContent>> GetChannelContent(string id)
        {
            var result = await Get<Models.Server.Channels.NewModels.GenericModel<List<ChannelContent>>>(string.Format("channel/{0}/Content", id));
            return result.Data;
        }
		public async Task<IEnumerable<ChannelContent>> GetChannelContent(string id, DateTime? startDate, int quantity, CancellationToken cancellationToken)
		{
			// The elapsed milliseconds between this stamp and the reply are written to the console
			// writer.
			var olde = DateTime.Now;
			// startDate goes out in round-trip "o" format, and a null startDate leaves the
			// parameter empty. For example, id "7", quantity 20 and no date give
			// "channel/7/Content?end=&size=20".
			var result = await Get<Models.Server.Channels.NewModels.GenericModel<List<ChannelContent>>>(string.Format("channel/{0}/Content?end={1}&size={2}", id, startDate?.ToString("o"), quantity), cancellationToken);
			consoleWriter.Write(string.Format("Time to retrieve Mivalor data {0}",(DateTime.Now - olde).TotalMilliseconds)); 
			return result.Data;
        }

        public async Task<ChannelContent> GetContent(string id, CancellationToken cancellationToken)
        {
            var result = await Get<Models.Server.Channels.NewModels.GenericModel<ChannelContent>>(string.Format("ChannelContent/{0}", id), cancellationToken);
            return result.Data;
        }
        

        /// <summary>
        /// A minimDistance of -1, or any negative value, leaves minDistance out of the query. items
        /// adds extra files to the same request.
        /// </summary>
        public async Task<SaveModel> UploadFile(string channelId, 
                                                    MediaItem mediaItem, 
                                                    IEnumerable<MediaItem> items = null,
													int minimDistance = -1)
        {
            // An unknown media type throws NotSupportedException here, before any stream is opened
            // or request sent.
            var currentOperation = GetCurrentOperation(mediaItem, channelId);
            if (mediaItem.ProfileType != ProfileContentType.Nothing)
            {
                currentOperation = GetCurrentProfileOperation(mediaItem, currentOperation);
            }
            currentOperation = AddTitleAndDescription(mediaItem, currentOperation);
            currentOperation = AddMinDistance (currentOperation, minimDistance);
            // Disposing the multipart content after the awaited post also disposes the file stream
            // parts added to it.
            using (var content = new MultipartFormDataContent())
            {
                // The main item is always the first part, and each extra item follows as its own
                // part in enumeration order.
                content.Add(CreateContent(mediaItem));
                if (items != null)
                {
                    foreach (MediaItem item in items)
                    {
                        content.Add(CreateContent(item));
                    }
                }
                // The post cannot be cancelled, and the main item's latitude, longitude and
                // altitude are handed to Post with it.
                var model = await Post<Models.Server.Channels.NewModels.GenericModel<SaveModel>>(currentOperation, content, default(CancellationToken), mediaItem.Latitude, mediaItem.Longitude, mediaItem.Altitude);

                // A missing response or missing Data gives null rather than an exception, so
                // callers must check for null.
                if (model != null && model.Data != null)
                {
                    return model.Data;
                }

                return null;
            }
        }

        /// <summary>
        /// The task from Get is not awaited, so Viewed, Like and Unlike return before the request
        /// finishes and report nothing back.
        /// </summary>
        public void Viewed(string id)
        {
            Get<Models.Server.Channels.NewModels.GenericModel<object>>(string.Format("channelContent/{0}/viewed", id));
        }

        public void Like(string id)
        {
             Get<Models.Server.Channels.NewModels.GenericModel <object>>(string.Format("channelContent/{0}/like", id));
        }

        public void Unlike(string id)
        {
            Get<Models.Server.Channels.NewModels.GenericModel<object>>(string.Format("channelContent/{0}/unlike", id));
        }

        /// <summary>
        /// The result is the IsValid flag of the reply's Error member, not a check of the HTTP
        /// status.
        /// </summary>
        public async Task<bool> Delele(string id)
        {
			var url = string.Format ("channelContent/{0}", id);
            var item = await Delete<Models.Server.Channels.NewModels.GenericModel<object>>(url);
            return item.Error.IsValid;
        }

        /// <summary>
        /// Base URL that the relative operation strings in this class resolve against.
        /// </summary>
        protected override string GetCurrentServerUrl()
        {
            return ServerApiEnd.Channels();
        }

        /// <summary>
        /// Each part's file name is the last segment of the local path. A Main image gets a bare
        /// IsMainSource parameter, and any other image type sends its numeric value as ImageType.
        /// </summary>
        private HttpContent CreateContent(MediaItem mediaItem)
        {
            var content = new StreamContent(fileStreamCreator.Create(mediaItem.LocalPath));
            content.Headers.ContentDisposition = new System.Net.Http.Headers.ContentDispositionHeaderValue(fileStreamCreator.AttachmentDisposition) { FileName = Path.GetFileName(mediaItem.LocalPath) };
            if (mediaItem.ImageType == ChannelImageMediaTypes.Main)
            {
                content.Headers.ContentDisposition.Parameters.Add(new System.Net.Http.Headers.NameValueHeaderValue("IsMainSource"));
            }
            else
            {
                content.Headers.ContentDisposition.Parameters.Add(new System.Net.Http.Headers.NameValueHeaderValue("ImageType", ((int)mediaItem.ImageType).ToString()));
            }
            return content;
        }

        private string GetCurrentOperation(MediaItem mediaItem, string channelId)
        {
            // For example, an Image item on channel "12" gives "channelcontent/12/image".
            var operation = "channelcontent/{0}/{1}";
            switch (mediaItem.Type)
            {
                case Models.Channels.MediaType.Audio:
                    return string.Format(operation, channelId, "audio");
                case Models.Channels.MediaType.Image:
                    return string.Format(operation, channelId, "image");
                case Models.Channels.MediaType.Video:
                    return string.Format(operation, channelId, "video");
                case Models.Channels.MediaType.Url:
                    return string.Format(operation, channelId, "url");
                default:
                    throw new System.NotSupportedException(string.Format("Type {0} not supported", mediaItem.Type.ToString()));
            }
        }

        private string GetCurrentProfileOperation(MediaItem mediaItem, string currentOperation)
        {
            // The profile type is sent as its integer value. It is always the first query
            // parameter, because GetCurrentOperation never adds a "?".
            return string.Format("{0}?profileType={1}", currentOperation, (int)mediaItem.ProfileType);
        }

         private string AddTitleAndDescription(MediaItem mediaItem, string currentOperation)
        {
            // A null title or description becomes an empty value, and both are escaped, so the
            // title "a b" is sent as "a%20b".
            if (currentOperation.Contains("?"))
            {
                return string.Format("{0}&title={1}&description={2}", currentOperation, Uri.EscapeDataString(mediaItem.Title ?? string.Empty), Uri.EscapeDataString(mediaItem.Description ?? string.Empty));
            }
            return string.Format("{0}?title={1}&description={2}", currentOperation, Uri.EscapeDataString(mediaItem.Title ?? string.Empty), Uri.EscapeDataString(mediaItem.Description ?? string.Empty));
        }

		private string AddMinDistance(string operation, int minDistance)
        {
            // This step always runs after AddTitleAndDescription has added a "?", so within
            // UploadFile it appends with "&". For example, 50 gives "&minDistance=50".
            if (minDistance > -1)
            {
                if (operation.Contains("?"))
                {
					return string.Format("{0}&minDistance={1}", operation, minDistance);
                }
				return string.Format("{0}?minDistance={1}", operation, minDistance);
            }
            return operation;
        }
    }
}
