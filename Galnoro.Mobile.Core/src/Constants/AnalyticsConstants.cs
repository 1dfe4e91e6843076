/*
 * Fixed analytics event names, exposed as read-only properties so every caller reports the same
 * spelling.
 */
using System;

namespace Galnoro.Mobile.Core.Constants
{
    public static class AnalyticsConstants
    {
        public static String UserAuthenticated => "UserAuthenticated";
        public static String GroupDetail => "GroupDetail";
        public static String NewGroupClicked => "NewGroupClicked";
        public static String BidSaved => "BidSaved";
        public static String RewardsSaved => "RewardsSaved";
    }
}
