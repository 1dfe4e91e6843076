using System;
using System.Collections.Generic;

namespace Galnoro.Mobile.Core.Models
{
    public class GroupModel : BaseNamedModel
    {
        public string Description { get; set; }

        public GroupType GroupType { get; set; }

        public LeagueModel League { get; set; }

        /// <summary>
        /// The match of a one-match group.
        /// </summary>
        public LeagueMatchModel LeagueMatch { get; set; }

        /// <summary>
        /// The organizer.
        /// </summary>
        public UserModel User { get; set; }

        public DateTime StartingDate { get; set; }

        /// <summary>
        /// UTC deadline for the podium and player picks.
        /// </summary>
        public DateTime RewardsClosingDate { get; set; }

        public bool ShowBidsBeforeStarting { get; set; }

        public int MinutesBeforeSavingBid { get; set; }

        public decimal AmmountByPlayer { get; set; }

        public decimal AmmountPrize { get; set; }

        public IList<GroupPointModel> Points { get; set; } = new List<GroupPointModel>();

        /// <summary>
        /// Set by the server: whether the signed-in user owns the group.
        /// </summary>
        public bool CanUserEdit { get; set; }

        public bool WithMatchToday { get; set; }

        /// <summary>
        /// Set by the server: the signed-in user has matches of the group without a score.
        /// </summary>
        public bool UserHasPendingScores { get; set; }

        /// <summary>
        /// Position of the signed-in user in the group's ranking.
        /// </summary>
        public int PositionCurrentUser { get; set; }

        public int CountUsers { get; set; }

        public string LeagueName => League?.Name;

        public string GroupTypeName
        {
            get
            {
                switch (GroupType)
                {
                    case GroupType.Rounds:
                        return "Torneo completo";
                    case GroupType.Match:
                        return "Solo un partido";
                    case GroupType.League:
                        return "Liga";
                    default:
                        return null;
                }
            }
        }
    }
}
