// Stand-in for the Prime31 Android plugins (Etcetera and Google Cloud Messaging): a plain device. Sharing and
// push registration are logged; no share sheet opens and the push service never answers, so the manager's
// static events exist but the device never raises them.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Prime31
{
    public class AbstractManager : MonoBehaviour
    {
    }

    public class EtceteraAndroid
    {
        public static void shareWithNativeShareIntent(string text, string subject, string chooserTitle, string fileToShare = null)
        {
            Debug.Log("EtceteraAndroid: share \"" + subject + "\": " + text + (fileToShare != null ? " [" + fileToShare + "]" : ""));
        }
    }

    public class GoogleCloudMessaging
    {
        public static void register(string gcmSenderId)
        {
            Debug.Log("GoogleCloudMessaging: register " + gcmSenderId);
        }

        // These shape how a received notification is shown; none is ever received here.
        public static void setPushNotificationAlternateKey(string key, string alternateKey)
        {
        }

        public static void setPushNotificationDefaultValueForKey(string key, string value)
        {
        }
    }

    public class GoogleCloudMessagingManager : AbstractManager
    {
        public static event Action<Dictionary<string, object>> notificationReceivedEvent;
        public static event Action<string> registrationSucceededEvent;
        public static event Action<string> registrationFailedEvent;
    }
}
