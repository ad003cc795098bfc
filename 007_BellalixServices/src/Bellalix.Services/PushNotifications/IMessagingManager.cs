/*
 * Declares push messaging: setup with a project id, connect and disconnect, subscriptions by
 * channel id, topic name or Channel list, a pending-notification check and handler, and an
 * OnOpenNotification event carrying a string.
 */
using Bellalix.Models.Channels;
using System;
using System.Collections.Generic;

namespace Bellalix.Services.PushNotifications
{
    public interface IMessagingManager
    {
        event EventHandler<string> OnOpenNotification;

        bool IsPendingNotification();

        void HandleNotification();

        void SetUp(string projectId);

        void Connect();

        void Disconnect();

        void SubscribeToChannel(string channelId);

        void UnsubscribeToChannel(string topicName);

        void RemoveSubscriptions(IList<Channel> channels);

        void AddSubscriptions(IList<Channel> channels);
    }
}
