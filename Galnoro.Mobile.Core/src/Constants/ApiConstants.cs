using System;

namespace Galnoro.Mobile.Core.Constants
{
    public static class ApiConstants
    {
        /// <summary>
        /// This stays null until something assigns it at runtime.
        /// </summary>
        public static String BaseApiUrl;

        public static String WebsiteUrl;

        /// <summary>
        /// The site-check service; EndpointService takes it from settings when one is stored.
        /// </summary>
        public static String SiteCheckUrl = "https://sitecheck.example/api/ValidateLogin/";
    }
}
