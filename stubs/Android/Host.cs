// Stands in for the phone's system side: Android launching the app's activity, the FCM service
// delivering a token and messages, the browser that opens URIs, and the accounts of the Facebook
// and Google apps.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.OS;
using Firebase.Messaging;
using WindowsAzure.Messaging;

namespace Galnoro.Stubs.Android
{
    public static class AndroidHost
    {
        private static readonly List<Uri> openedUris = new List<Uri>();
        private static Assembly app;
        private static FirebaseMessagingService messagingService;

        /// <summary>The Facebook app's account: an e-mail signs in, "error" fails, null cancels.</summary>
        public static string FacebookAccount { get; set; }

        /// <summary>The Google account: an e-mail signs in, "error" fails, null cancels.</summary>
        public static string GoogleAccount { get; set; }

        public static Activity Activity { get; private set; }

        public static string PushToken { get; private set; }

        public static IReadOnlyList<Uri> OpenedUris
        {
            get
            {
                lock (openedUris)
                    return openedUris.ToArray();
            }
        }

        /// <summary>
        /// Starts a fresh main thread and, on it, the app's launcher activity; then FCM hands the
        /// app's messaging service a new token.
        /// </summary>
        public static void Launch(Assembly appAssembly)
        {
            app = appAssembly;
            lock (openedUris)
                openedUris.Clear();
            NotificationManager.Reset();
            NotificationHub.Reset();
            messagingService = null;
            Resources.App = new Resources(app);
            var looper = Looper.PrepareMainLooper();
            var launcher = app.GetTypes().Single(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);
            Activity = looper.Send(() =>
            {
                var activity = (Activity)Activator.CreateInstance(launcher);
                activity.PerformStart(null);
                return activity;
            });
            PushToken = Guid.NewGuid().ToString("N");
            looper.Post(() => MessagingService()?.OnNewToken(PushToken));
        }

        /// <summary>FCM delivers a message whose notification body is the text, or (body null) one
        /// with data only.</summary>
        public static void Push(string body, IDictionary<string, string> data = null) =>
            Looper.MainLooper.Post(() => MessagingService()?.OnMessageReceived(new RemoteMessage(body, data)));

        internal static void OpenUri(Uri uri)
        {
            lock (openedUris)
                openedUris.Add(uri);
        }

        /// <summary>What a sign-in app's activity gives back for the account.</summary>
        internal static (Result, Intent) SignIn(string account)
        {
            if (account == null)
                return (Result.Canceled, null);
            return (Result.Ok, account == "error" ? new Intent().PutExtra("error", "Sign-in failed") : new Intent().PutExtra("email", account));
        }

        /// <summary>The app's service for FCM events, created once, as Android does.</summary>
        private static FirebaseMessagingService MessagingService()
        {
            var type = app.GetTypes().SingleOrDefault(t => t.GetCustomAttributes<IntentFilterAttribute>().Any(f => f.Actions.Contains("com.google.firebase.MESSAGING_EVENT")));
            return messagingService ??= type == null ? null : (FirebaseMessagingService)Activator.CreateInstance(type);
        }
    }
}
