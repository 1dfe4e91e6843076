/*
 * Names of in-app messages shared by senders and subscribers, covering unauthorized requests,
 * group-detail tab changes, search selections, Facebook login success, site URL choice, the
 * group-creation steps and trivia completion.
 */
using System;

namespace Galnoro.Mobile.Core.Constants
{
    public static class MessagingConstants
    {
        public static String RequestUnauthorized => "RequestUnauthorized";

        public static String GroupDetailTabChanged => "GroupDetailTabChanged";

        public static String SearchPlayerSelected => "SearchPlayerSelected";

        public static String SearchTeamSelected => "SearchTeamSelected";

        public static String FacebookAuthenticationSuccess => "FacebookAuthenticationSuccess";

        public static String SiteUrlSelected => "SiteUrlSelected";

        /// <summary>
        /// These six OnCreation names each mark one step of group creation: league, match, group
        /// type, reward, details and users.
        /// </summary>
        public static String LeagueSelectedOnCreation => "LeagueSelectedOnCreation";

        public static String MatchSelectedOnCreation => "MatchSelectedOnCreation";

        public static String GroupTypeSelectedOnCreation => "GroupTypeSelectedOnCreation";

        public static String RewardSelectedOnCreation => "RewardSelectedOnCreation";

        public static String SetDetailsOnCreation => "SetDetailsOnCreation";

        public static String SetUsersOnCreation => "SetUsersOnCreation";

        public static String TriviaCompleted => "TriviaCompleted";
    }
}
