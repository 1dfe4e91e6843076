// Stands in for Android.App: activities, services, their manifest attributes, pending intents and
// the notification manager (which keeps the notifications the phone shows).
using System;
using System.Collections.Generic;
using Android.Content;
using Android.OS;

namespace Android.App
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public bool MainLauncher { get; set; }
        public string Name { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ServiceAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class IntentFilterAttribute : Attribute
    {
        public IntentFilterAttribute(string[] actions)
        {
            Actions = actions;
        }

        public string[] Actions { get; }
    }

    public enum Result
    {
        Canceled = 0,
        Ok = -1,
    }

    public class Activity : Context
    {
        public bool IsFinishing { get; private set; }

        protected virtual void OnCreate(Bundle savedInstanceState)
        {
        }

        protected virtual void OnStart()
        {
        }

        protected virtual void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
        }

        public virtual void OnBackPressed() => Finish();

        /// <summary>
        /// Here Finish only sets IsFinishing; Android also takes the activity down through onPause,
        /// onStop and onDestroy.
        /// </summary>
        public void Finish() => IsFinishing = true;

        /// <summary>
        /// The started activity runs after the current message; its result then comes back to
        /// OnActivityResult on the main thread.
        /// </summary>
        public virtual void StartActivityForResult(Intent intent, int requestCode)
        {
            Looper.MainLooper.Post(() =>
            {
                var (resultCode, data) = intent.Target?.Invoke() ?? (Result.Canceled, null);
                OnActivityResult(requestCode, resultCode, data);
            });
        }

        /// <summary>Host: what Android does to bring a launched activity on screen.</summary>
        public void PerformStart(Bundle savedInstanceState)
        {
            OnCreate(savedInstanceState);
            OnStart();
        }
    }

    public class Service : Context
    {
    }

    [Flags]
    public enum PendingIntentFlags
    {
        OneShot = 0x40000000,
    }

    public sealed class PendingIntent : Java.Lang.Object
    {
        private PendingIntent(Intent intent)
        {
            Intent = intent;
        }

        public Intent Intent { get; }

        /// <summary>
        /// The request code and flags are ignored here, so OneShot has no effect; Android uses both
        /// to match and limit pending intents.
        /// </summary>
        public static PendingIntent GetActivity(Context context, int requestCode, Intent intent, PendingIntentFlags flags) =>
            new PendingIntent(intent);
    }

    public class Notification : Java.Lang.Object
    {
        public string ContentTitle { get; internal set; }
        public string ContentText { get; internal set; }
        public string ChannelId { get; internal set; }
        public PendingIntent ContentIntent { get; internal set; }
    }

    public enum NotificationImportance
    {
        High = 4,
    }

    public class NotificationChannel : Java.Lang.Object
    {
        public NotificationChannel(string id, string name, NotificationImportance importance)
        {
            // The name and importance are dropped here; Android keeps both on the channel.
            Id = id;
        }

        public string Id { get; }
    }

    /// <summary>The phone's one notification manager; its notifications are what the shade shows.</summary>
    public class NotificationManager : Java.Lang.Object
    {
        private static NotificationManager current = new NotificationManager();

        private readonly Dictionary<string, NotificationChannel> channels = new Dictionary<string, NotificationChannel>();
        private readonly SortedDictionary<int, Notification> active = new SortedDictionary<int, Notification>();

        public static NotificationManager FromContext(Context context) => current;

        /// <summary>Host: the notifications showing now, by id.</summary>
        public static IReadOnlyDictionary<int, Notification> Active => current.active;

        internal static void Reset() => current = new NotificationManager();

        public void CreateNotificationChannel(NotificationChannel channel) => channels[channel.Id] = channel;

        /// <summary>A notification for a channel that does not exist is dropped, as Android 8+ does.</summary>
        public void Notify(int id, Notification notification)
        {
            if (Build.VERSION.SdkInt >= BuildVersionCodes.O && (notification.ChannelId == null || !channels.ContainsKey(notification.ChannelId)))
                return;
            active[id] = notification;
        }
    }
}

namespace AndroidX.Fragment.App
{
    public class FragmentActivity : Android.App.Activity
    {
    }
}

namespace AndroidX.AppCompat.App
{
    public class AppCompatActivity : AndroidX.Fragment.App.FragmentActivity
    {
    }
}

namespace AndroidX.Core.Content
{
    public static class ContextCompat
    {
        public static int GetColor(Context context, int id) => context.Resources.GetColor(id);
    }
}

namespace AndroidX.Core.App
{
    public static class NotificationCompat
    {
        public class Builder : Java.Lang.Object
        {
            private readonly Android.App.Notification notification = new Android.App.Notification();

            public Builder(Context context)
            {
            }

            public Builder SetContentTitle(string title) => Set(() => notification.ContentTitle = title);
            public Builder SetContentText(string text) => Set(() => notification.ContentText = text);
            /// <summary>
            /// Icon, color, auto-cancel and show-when are ignored here; Android's builder stores
            /// them on the notification it builds.
            /// </summary>
            public Builder SetSmallIcon(int icon) => this;
            public Builder SetColor(int argb) => this;
            public Builder SetAutoCancel(bool autoCancel) => this;
            public Builder SetShowWhen(bool showWhen) => this;
            public Builder SetContentIntent(Android.App.PendingIntent intent) => Set(() => notification.ContentIntent = intent);
            public Builder SetChannelId(string channelId) => Set(() => notification.ChannelId = channelId);

            public Android.App.Notification Build() => notification;

            private Builder Set(Action set)
            {
                set();
                return this;
            }
        }
    }
}
