using System;
using System.Collections.Generic;
using Com.OneSignal;
using Com.OneSignal.Abstractions;
using Bellalix.Models.ShareLink;
using Bellalix.Services.PushNotifications;
using Newtonsoft.Json;

namespace Bellalix.Services.Droid.PushNotifications
{
	/// <summary>
	/// Messaging manager.
	/// </summary>
	public class MessagingManager : IMessagingManager
	{
		/// <summary>
		/// Occurs when on notification opened.
		/// </summary>
		public event EventHandler<string> OnOpenNotification;
		public object mTracker;
		public OSNotificationPayload payload;

		void HandleNotificationReceived(OSNotification notification)
		{

		}
		void HandleNotificationOpened(OSNotificationOpenedResult result)
		{
			// The payload is kept after handling, so IsPendingNotification stays true afterwards.
			// Nothing in this class resets it.
			payload = result.notification.payload;
			HandleNotification();
		}

		public bool IsPendingNotification()
		{
			return payload != null;
		}

		/// <summary>
		/// This throws NullReferenceException when no notification has been opened yet. Check
		/// IsPendingNotification first.
		/// </summary>
		public void HandleNotification()
		{
			Dictionary<string, object> customData = payload.additionalData;
			if (customData != null)
			{
				string channelId = null, parentId = null, contentId = null;

				// Each key is optional and a missing key leaves that field null. Values pass
				// through ToString, so numeric ids arrive as text.
				if (customData.ContainsKey("ParentId"))
				{
					parentId = customData["ParentId"].ToString();

				}

				if (customData.ContainsKey("ChannelId"))
				{
					channelId = customData["ChannelId"].ToString();
				}

				if (customData.ContainsKey("ContentId"))
				{
					contentId = customData["ContentId"].ToString();
				}


				var shareModel = new ShareModel()
				{
					ParentId = parentId,
					ChannelId = channelId,
					ChannelContentId = contentId
				};
				// Subscribers receive the same ShareModel JSON that ShareService stores in the
				// link's canonical identifier, so both paths can be parsed alike.
				var data = JsonConvert.SerializeObject(shareModel);
				OnOpenNotification?.Invoke(this, data);

			}
		}

		/// <summary>
		/// Init the instance
		/// </summary>
		/// <param name="projectId">Project id.</param>
		public void Init(string projectId)
		{
			Console.WriteLine("INIT ONE SIGNAL ANDROID");
			// With InFocusDisplaying None, notifications that arrive while the app is in the
			// foreground are not displayed. Only tapping an opened notification reaches
			// HandleNotificationOpened.
			OneSignal.Current.StartInit(projectId)
						 .InFocusDisplaying(OSInFocusDisplayOption.None)
						 .HandleNotificationReceived(HandleNotificationReceived)
						 .HandleNotificationOpened(HandleNotificationOpened)
						 .EndInit();
		}

		/// <summary>
		/// Connect this instance.
		/// </summary>
		public void Connect()
		{

		}

		/// <summary>
		/// Disconnect this instance.
		/// </summary>
		public void Disconnect()
		{

		}

		/// <summary>
		/// Setups the connection.
		/// </summary>
		/// <param name="id">User id to connect with firebase.</param>
		public void SetUp(string id)
		{

		}

		/// <summary>
		/// Subscribes/Follow to a channel.
		/// </summary>
		/// <param name="channelId">Channel identifier   </param>
		public void SubscribeToChannel(string channelId)
		{
		}

		/// <summary>
		/// Unsubscribes/UnFollow the specified channel.
		/// </summary>
		/// <param name="channelId">Channel identifier to unsubscribe.</param>
		public void UnsubscribeToChannel(string channelId)
		{

		}

		/// <summary>
		/// Removes the subscriptions.
		/// </summary>
		/// <param name="channels">Channels to remove.</param>
		public void RemoveSubscriptions(IList<Bellalix.Models.Channels.Channel> channels)
		{
		}

		/// <summary>
		/// Adds the subscriptions.
		/// </summary>
		/// <param name="channels">Channels to add.</param>
		public void AddSubscriptions(IList<Bellalix.Models.Channels.Channel> channels)
		{
		}
	}
}
