using System;
using Android.App;
using Android.Content;
using Android.OS;
using Firebase.Messaging;

namespace IxdeFen.Droid.Dependencies.PushNotification
{
    //This attribute ensures our service can receive messages
    [Service()]
    //This attribute specifies the event that fires when a message by FCM is received
    [IntentFilter(new[] { "com.google.firebase.MESSAGING_EVENT" })]
    public class FCMService : FirebaseMessagingService
    {
        /// <summary>
        /// Called when the service recieves a message from FireBase Cloud Messaging.
        /// </summary>
        /// <param name="message">A FireBase Cloud Message model with the our message info within.</param>
        public override void OnMessageReceived(RemoteMessage message)
        {
            // Only messages with at least one data entry are handled here. Messages without data
            // are ignored.
            if (message.Data.GetEnumerator().MoveNext())
            {
                this.SendNotification(message.Data);
            }
        }

        /// <summary>
        /// When the app is open, it lays outside of this notification system, we do however want to be 
        /// informed when the app is open as well, this fires the event for the app.
        /// </summary>
        /// <param name="data">Message data.</param>
        private void SendNotification(System.Collections.Generic.IDictionary<string, string> data)
        {
            // A missing key leaves its value null, and it is passed on as null.
            string message;
            data.TryGetValue("message", out message);

            string notificationType;
            data.TryGetValue("notificationType", out notificationType);

            string resourceId;
            data.TryGetValue("resourceId", out resourceId);

            string link;
            data.TryGetValue("link", out link);

            string title;
            data.TryGetValue("title", out title);

            // While the app is resumed, no system notification is posted. The message is shown
            // in-app on the main thread instead.
            if (IxdeFen.Utils.Types.Session.ActivityCase == "Resumed")
            {
                Xamarin.Forms.Device.BeginInvokeOnMainThread(() =>
                    IxdeFen.Utils.Types.Session.Client.ShowNotificationMessage("EBA Akademik Destek", message, notificationType, resourceId, link));
                return;
            }
            SendNotification(message, notificationType, resourceId, link);

        }

        /// <summary>
        /// This actually launches the notification on a user's device,
        /// </summary>
        /// <param name="message">Message.</param>
        /// <param name="notificationType">Notification type.</param>
        /// <param name="resourceId">Resource identifier.</param>
        /// <param name="link">Link.</param>
        private void SendNotification(string message, string notificationType, string resourceId, string link)
        {
            //Create an intent for the main entry point into our app.
            if (Build.VERSION.SdkInt < BuildVersionCodes.O)
            {

                // Below Android 8.0 (API 26) notifications need no channel.
                var intent = new Intent(this, typeof(MainActivity));

                intent.AddFlags(ActivityFlags.SingleTop);
                // The request code is 0 and the flag is OneShot, so this pending intent can be
                // sent only once.
                var pendingIntent = PendingIntent.GetActivity(this, 0, intent, PendingIntentFlags.OneShot);

                var notification = new Notification.Builder(this)
                    .SetContentTitle("EBA Akademik Destek")
                    .SetContentText(message)
                    .SetContentIntent(pendingIntent)
                    .SetSmallIcon(Resource.Drawable.icon)
                    .SetContentInfo("EBA Akademik Destek");

                // Id 0 is used on every call, so each new notification replaces the previous one
                // on these versions.
                NotificationManager.FromContext(this).Notify(0, notification.Build());

                // When the app is paused, the message is shown in-app as well as in the system
                // notification.
                if (IxdeFen.Utils.Types.Session.ActivityCase == "Paused")
                {
                    Xamarin.Forms.Device.BeginInvokeOnMainThread(() =>
                IxdeFen.Utils.Types.Session.Client.ShowNotificationMessage("EBA Akademik Destek", message, notificationType, resourceId, link));
                }

            }
            else
            {
                var intent = new Intent(this, typeof(MainActivity));
                intent.AddFlags(ActivityFlags.ClearTop);
                var pendingIntent = PendingIntent.GetActivity(this, 0, intent, PendingIntentFlags.OneShot);

                var notification = new Notification.Builder(this)
                    .SetContentTitle("EBA Akademik Destek")
                    .SetContentText(message)
                    .SetContentIntent(pendingIntent)
                    .SetSmallIcon(Resource.Drawable.icon)
                    .SetContentInfo("EBA Akademik Destek")
                    .SetChannelId(NOTIFICATION_CHANNEL_ID);

                if(Build.VERSION.SdkInt >= BuildVersionCodes.O)
                {
                    // Creating a channel whose id already exists is allowed, so this can run for
                    // every message.
                    var channell = new NotificationChannel(NOTIFICATION_CHANNEL_ID, "Notification Channel", NotificationImportance.Default);
                    channell.Description = "EBA Akademik Destek";
                    channell.EnableLights(true);
                    channell.LightColor = (int)Android.Graphics.Color.Blue;
                    // Timings are in ms: wait 0, vibrate 1000, pause 500, vibrate 1000.
                    channell.SetVibrationPattern(new long[] { 0, 1000, 500, 1000 });
                    var manager = (NotificationManager)GetSystemService(NotificationService);
                    manager.CreateNotificationChannel(channell);
                    // A random id per message lets notifications stack on 8.0+. A repeated random
                    // value replaces the earlier notification.
                    manager.Notify((new Random()).Next(), notification.Build());
                    if (IxdeFen.Utils.Types.Session.ActivityCase == "Paused")
                    {
                        Xamarin.Forms.Device.BeginInvokeOnMainThread(() =>
                            IxdeFen.Utils.Types.Session.Client.ShowNotificationMessage("EBA Akademik Destek", message, notificationType, resourceId, link));
                    }
                }

            }
        }

        // The channel id. Changing it creates a new channel, and user settings made on the old
        // channel do not carry over.
        private readonly string NOTIFICATION_CHANNEL_ID = "Ralvonia.MUHMobil";
    }
}
