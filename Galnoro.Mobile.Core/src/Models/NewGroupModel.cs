using System;
using System.Collections.Generic;

namespace Galnoro.Mobile.Core.Models
{
    /// <summary>
    /// The group built by the new group wizard and posted to the server; Id is set from the
    /// server's answer.
    /// </summary>
    public class NewGroupModel : BaseNamedModel
    {
        public string Description { get; set; }

        public GroupType? GroupType { get; set; }

        public LeagueModel League { get; set; }

        public LeagueMatchModel LeagueMatch { get; set; }

        public bool ShowBidsBeforeStarting { get; set; }

        public int MinutesBeforeSavingBid { get; set; }

        public int AmmountByPlayer { get; set; }

        public int AmmountPrize { get; set; }

        public DateTime? RewardsClosingDate { get; set; }

        /// <summary>
        /// Starts empty, so the rewards step edits this same list.
        /// </summary>
        public IList<GroupPointModel> Points { get; set; } = new List<GroupPointModel>();

        /// <summary>
        /// The invited members; only User.Email is set.
        /// </summary>
        public IList<GroupUserModel> Users { get; set; }
    }
}
