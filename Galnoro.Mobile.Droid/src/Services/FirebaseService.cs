/*
 * Android service that handles Firebase Cloud Messaging events. Each new token is registered with
 * an Azure Notification Hub under a shared "default" tag and a "user:" tag built from the App
 * Center install id. A template is also registered that puts the backend's message in a data
 * payload. Each incoming message becomes a local notification that opens MainActivity and passes
 * the text as the "message" extra. The logger and App Center services are resolved from
 * ServiceRegister when the system creates the service.
 */
using System.Linq;
using Android.App;
using Android.Content;
using Android.OS;
using AndroidX.Core.App;
using AndroidX.Core.Content;
using Firebase.Messaging;
using Galnoro.Mobile.Core.Constants;
using Galnoro.Mobile.Core.Infraestructure;
using Galnoro.Mobile.Core.Services;
using WindowsAzure.Messaging;

namespace Galnoro.Mobile.Droid.Services
{
    [Service]
    [IntentFilter(new[] { "com.google.firebase.MESSAGING_EVENT" })]
    public class FirebaseService : FirebaseMessagingService
    {
        private readonly IAppCenterService appCenterService;
        private readonly ILoggerService loggerService;
        public FirebaseService()
        {
            appCenterService = ServiceRegister.Instance.Resolve<IAppCenterService>();
            loggerService = ServiceRegister.Instance.Resolve<ILoggerService>();
        }

        public override void OnNewToken(string token)
        {
            SendRegistrationToken(token);
        }
        public override void OnMessageReceived(RemoteMessage message)
        {
            base.OnMessageReceived(message);

            var notificationBody = string.Empty;
            // A notification message supplies its own body. Otherwise the first data value is
            // used, which for the template registered below is the message text. A data-only
            // message with no values makes First throw.
            if (message.GetNotification() != null)
            {
                notificationBody = message.GetNotification().Body;
            }
            else
            {
                notificationBody = message.Data.Values.First();
            }
            SendLocalNotification(notificationBody);
        }
        void SendLocalNotification(string messageBody)
        {
            var intent = new Intent(this, typeof(MainActivity));
            intent.AddFlags(ActivityFlags.ClearTop);
            intent.PutExtra("message", messageBody);

            var random = new System.Random();
            // A random request code keeps each pending intent distinct, so an earlier one-shot
            // intent is not matched and reused.
            var requestCode = random.Next();

            var pendingIntent = PendingIntent.GetActivity(this, requestCode, intent, PendingIntentFlags.OneShot);

            var notificationBuilder = new NotificationCompat.Builder(this)
                .SetContentTitle("Galnoro")
                .SetSmallIcon(2131165546)
                .SetColor(ContextCompat.GetColor(this, Resource.Color.accent))
                .SetContentText(messageBody)
                .SetAutoCancel(true)
                .SetShowWhen(false)
                .SetContentIntent(pendingIntent);

            var notificationManager = NotificationManager.FromContext(this);

            // From Android 8.0 (API 26) a notification needs a channel, so a high-importance
            // channel is created and attached before Build.
            if (Build.VERSION.SdkInt >= BuildVersionCodes.O)
            {
                NotificationChannel notificationChannel = new NotificationChannel("XamarinNotifyChannel", "Galnoro", NotificationImportance.High);
                notificationManager.CreateNotificationChannel(notificationChannel);
                notificationBuilder.SetChannelId("XamarinNotifyChannel");
            }

            // The fixed id 0 means each new notification replaces the previous one instead of
            // stacking.
            notificationManager.Notify(0, notificationBuilder.Build());
        }
        // Because this is async void, OnNewToken cannot await it, and failures surface only
        // through the catch below.
        private async void SendRegistrationToken(string token)
        {
            try
            {
                var notificationHub = new NotificationHub(ConfigConstants.HubPath, ConfigConstants.NotificationHubConnectionString, this);

                var tags = new string[2];
                tags[0] = "default";

                var installId = await appCenterService.GetInstallIdAsync();
                tags[1] = "user:" + installId.ToString();

                // The registration's PNS handle is reused for the template registration, so both
                // use the same device handle.
                Registration registration = notificationHub.Register(token, tags);
                var pnsHandle = registration.PNSHandle;

                // The template passes on the message that the backend sends.
                notificationHub.RegisterTemplate(pnsHandle, "defaultTemplate", "{\"data\":{\"message\":\"$(message)\"}}", "default");
            }
            catch (System.Exception e)
            {
                // An unreachable hub is reported instead of ending the app.
                loggerService.TrackError(e);
            }
        }
    }
}
