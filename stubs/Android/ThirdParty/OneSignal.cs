// Stands in for the OneSignal Xamarin SDK 3.x (push notifications): the init chain is accepted and nothing is pushed.
using System;
using System.Collections.Generic;
using Com.OneSignal.Abstractions;

namespace Com.OneSignal
{
    public class OneSignal
    {
        public static OneSignal Current { get; } = new OneSignal();

        public OneSignal StartInit(string appId)
        {
            return this;
        }

        public OneSignal InFocusDisplaying(OSInFocusDisplayOption option)
        {
            return this;
        }

        public OneSignal HandleNotificationReceived(Action<OSNotification> handler)
        {
            return this;
        }

        public OneSignal HandleNotificationOpened(Action<OSNotificationOpenedResult> handler)
        {
            return this;
        }

        public void EndInit()
        {
        }
    }
}

namespace Com.OneSignal.Abstractions
{
    public enum OSInFocusDisplayOption
    {
        None
    }

    public class OSNotification
    {
        public OSNotificationPayload payload;
    }

    public class OSNotificationOpenedResult
    {
        public OSNotification notification;
    }

    public class OSNotificationPayload
    {
        public Dictionary<string, object> additionalData;
    }
}
