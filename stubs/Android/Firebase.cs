// Stands in for Firebase.Messaging (the FCM client) and WindowsAzure.Messaging (the Notification
// Hub client, which keeps the registrations it is given).
using System.Collections.Generic;
using Android.App;
using Android.Content;

namespace Firebase.Messaging
{
    public class FirebaseMessagingService : Service
    {
        public virtual void OnNewToken(string token)
        {
        }

        public virtual void OnMessageReceived(RemoteMessage message)
        {
        }
    }

    public class RemoteMessage : Java.Lang.Object
    {
        private readonly Notification notification;

        /// <summary>A message as FCM delivers it: a notification part with a body, or data only.</summary>
        public RemoteMessage(string body, IDictionary<string, string> data = null)
        {
            notification = body == null ? null : new Notification(body);
            Data = data ?? new Dictionary<string, string>();
        }

        public IDictionary<string, string> Data { get; }

        public Notification GetNotification() => notification;

        public class Notification : Java.Lang.Object
        {
            public Notification(string body)
            {
                Body = body;
            }

            public string Body { get; }
        }
    }
}

namespace WindowsAzure.Messaging
{
    public class Registration : Java.Lang.Object
    {
        public string PNSHandle { get; internal set; }
        public string TemplateName { get; internal set; }
        public IReadOnlyList<string> Tags { get; internal set; }
    }

    public class NotificationHub : Java.Lang.Object
    {
        private static readonly List<Registration> registrations = new List<Registration>();

        /// <summary>
        /// The hub path, connection string and context are ignored here; the real client uses them
        /// to reach the hub.
        /// </summary>
        public NotificationHub(string notificationHubPath, string connectionString, Context context)
        {
        }

        /// <summary>Host: every registration made with the hub since the phone started.</summary>
        public static IReadOnlyList<Registration> Registrations
        {
            get
            {
                lock (registrations)
                    return registrations.ToArray();
            }
        }

        internal static void Reset()
        {
            lock (registrations)
                registrations.Clear();
        }

        /// <summary>
        /// Registering here only appends to the shared in-memory list; the real client sends the
        /// registration to the hub over the network.
        /// </summary>
        public Registration Register(string pnsHandle, params string[] tags) =>
            Add(new Registration { PNSHandle = pnsHandle, Tags = tags });

        public Registration RegisterTemplate(string pnsHandle, string templateName, string template, params string[] tags) =>
            Add(new Registration { PNSHandle = pnsHandle, TemplateName = templateName, Tags = tags });

        private static Registration Add(Registration registration)
        {
            lock (registrations)
                registrations.Add(registration);
            return registration;
        }
    }
}
