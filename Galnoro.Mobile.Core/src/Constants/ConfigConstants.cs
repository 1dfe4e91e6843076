/*
 * Process-wide configuration: the analytics and crash flags start true and, with private setters,
 * can only be switched off through the two Disable methods, never back on; fixed strings supply
 * the Google client id and the notification hub connection and path.
 */
namespace Galnoro.Mobile.Core.Constants
{
    public static class ConfigConstants
    {
        public static void DisableAnalytics()
        {
            AnalyticsEnabled = false;
        }

        public static void DisableCrashes()
        {
            CrashesEnabled = false;
        }

        public static bool AnalyticsEnabled { get; private set; } = true;

        public static bool CrashesEnabled { get; private set; } = true;

        public static string GoogleApiClientId => "YOUR_GOOGLE_API_CLIENT_ID";

        public static string NotificationHubConnectionString => "Endpoint=sb://notificationhub.example/;SharedAccessKeyName=DefaultListenSharedAccessSignature;SharedAccessKey=YOUR_SHARED_ACCESS_KEY";

        public static string HubPath => "YOUR_HUB_PATH";
    }
}
