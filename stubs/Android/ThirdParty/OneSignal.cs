// Stands in for the OneSignal Xamarin SDK 3.x (push notifications): the init chain keeps the app's handlers, and the host
// (the device stand-in) delivers a notification the person taps to them.
using System;
using System.Collections.Generic;
using Com.OneSignal.Abstractions;

namespace Com.OneSignal
{
    public class OneSignal
    {
        Action<OSNotification> received;
        Action<OSNotificationOpenedResult> opened;

        public static OneSignal Current { get; } = new OneSignal();

        /// <summary>A tapped notification that starts the app: the opened handler hears it when the app ends its init.</summary>
        public OSNotificationOpenedResult Pending { get; set; }

        /// <summary>
        /// The app id is ignored and nothing registers with OneSignal; handlers hear notifications
        /// only through Open or Pending.
        /// </summary>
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
            received = handler;
            return this;
        }

        public OneSignal HandleNotificationOpened(Action<OSNotificationOpenedResult> handler)
        {
            opened = handler;
            return this;
        }

        public void EndInit()
        {
            var result = Pending;
            Pending = null;
            if (result != null)
            {
                opened?.Invoke(result);
            }
        }

        /// <summary>A notification arrives while the app runs and the person taps it.</summary>
        public void Open(OSNotificationOpenedResult result)
        {
            received?.Invoke(result.notification);
            opened?.Invoke(result);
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
