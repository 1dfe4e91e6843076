using System;

namespace Galnoro.Mobile.Core.Constants
{
    public static class ApiConstants
    {
        static ApiConstants()
        {
        }

        /// <summary>
        /// This stays null until something assigns it at runtime.
        /// </summary>
        public static String BaseApiUrl;

        public static String WebsiteUrl;
    }
}
