/*
 * Settings keys for the rating prompt's show count and last date, and the seen-login-help flag.
 */
using System;

namespace Galnoro.Mobile.Core.Constants
{
    public static class AppSettings
    {
        public static String RateShowedTimes => "core.rating.showedtimes";

        public static String RateLastDateShowed => "core.rating.lastdate";

        public static String HasSeenInitHelp => "core.login.seenhelp";
    }
}
