// Stand-in for the Microsoft.AppCenter, Microsoft.AppCenter.Analytics and Microsoft.AppCenter.Crashes
// SDKs: records what the app sends and prints one line for each, instead of sending it.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Microsoft.AppCenter
{
    public static class AppCenter
    {
        private static readonly Guid installId = Guid.NewGuid();

        public static string Secret { get; private set; }

        public static IReadOnlyList<Type> Services { get; private set; } = new Type[0];

        public static string UserId { get; private set; }

        public static void Start(string appSecret, params Type[] services)
        {
            Secret = appSecret;
            Services = services;
            Console.WriteLine($"[AppCenter] started: {string.Join(", ", Array.ConvertAll(services, s => s.Name))}");
        }

        /// <summary>
        /// One id for each install, that is, for the process.
        /// </summary>
        public static Task<Guid?> GetInstallIdAsync() => Task.FromResult<Guid?>(installId);

        public static void SetUserId(string userId)
        {
            UserId = userId;
        }
    }
}

namespace Microsoft.AppCenter.Analytics
{
    public static class Analytics
    {
        private static readonly List<string> events = new List<string>();

        public static IReadOnlyList<string> Events
        {
            get { lock (events) return events.ToArray(); }
        }

        /// <summary>
        /// Properties are ignored here, and only the name is kept, while the SDK sends the
        /// properties along with the event.
        /// </summary>
        public static void TrackEvent(string name, IDictionary<string, string> properties = null)
        {
            lock (events) events.Add(name);
            Console.WriteLine($"[AppCenter] event {name}");
        }
    }
}

namespace Microsoft.AppCenter.Crashes
{
    public static class Crashes
    {
        private static readonly List<Exception> errors = new List<Exception>();

        public static IReadOnlyList<Exception> Errors
        {
            get { lock (errors) return errors.ToArray(); }
        }

        /// <summary>
        /// This stub always gives true, while the SDK gives false when the Crashes service has not
        /// been started or has been disabled.
        /// </summary>
        public static Task<bool> IsEnabledAsync() => Task.FromResult(true);

        public static void TrackError(Exception exception, IDictionary<string, string> properties = null)
        {
            lock (errors) errors.Add(exception);
            Console.WriteLine($"[AppCenter] error {exception.GetType().Name}: {exception.Message}");
        }
    }
}
