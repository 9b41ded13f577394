// Stand-in for Prime31's EtceteraAndroid notifications: keeps the scheduled notifications (no
// device here); each gets a new id. Off Android the plug-in does nothing and gives no id (-1).
using System.Collections.Generic;
using UnityEngine;

namespace Prime31
{
    public static class EtceteraAndroid
    {
        /// <summary>The notifications scheduled and not cancelled, by id.</summary>
        public static Dictionary<int, AndroidNotificationConfiguration> ScheduledNotifications = new Dictionary<int, AndroidNotificationConfiguration>();
        private static int nextId = 1;

        public static void checkForNotifications()
        {
        }

        public static int scheduleNotification(AndroidNotificationConfiguration config)
        {
            if (Application.platform != RuntimePlatform.Android)
                return -1;
            int id = nextId++;
            ScheduledNotifications[id] = config.Copy();
            Debug.Log("Notification " + id + " scheduled in " + config.secondsFromNow + " s: " + config.subtitle);
            return id;
        }

        public static void cancelNotification(int notificationId)
        {
            ScheduledNotifications.Remove(notificationId);
        }

        public static void cancelAllNotifications()
        {
            ScheduledNotifications.Clear();
        }
    }
}
