// Stand-in for the OneSignal push-notification SDK: no push service is reachable here. EndInit
// logs the app id it registered; the handler is kept for a notification that is opened.
using UnityEngine;

public class OSNotificationOpenedResult { }

public static class OneSignal
{
    public delegate void NotificationOpened(OSNotificationOpenedResult result);

    public static NotificationOpened notificationOpened;

    public static UnityBuilder StartInit(string appId)
    {
        return new UnityBuilder(appId);
    }

    public class UnityBuilder
    {
        private string _appId;

        internal UnityBuilder(string appId)
        {
            _appId = appId;
        }

        public UnityBuilder HandleNotificationOpened(NotificationOpened handler)
        {
            notificationOpened = handler;
            return this;
        }

        public void EndInit()
        {
            Debug.Log("OneSignal: registered app id " + _appId);
        }
    }
}
