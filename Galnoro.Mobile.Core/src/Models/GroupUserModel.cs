namespace Galnoro.Mobile.Core.Models
{
    /// <summary>
    /// A member of a group: ranking row and tournament picks.
    /// </summary>
    public class GroupUserModel
    {
        public GroupModel Group { get; set; }

        public UserModel User { get; set; }

        public int Position { get; set; }

        public int Points { get; set; }

        /// <summary>
        /// The member's bid on the match of a one-match group.
        /// </summary>
        public BidModel Bid { get; set; }

        public BaseNamedModel Scorer { get; set; }

        public BaseNamedModel Assistant { get; set; }

        public BaseNamedModel BestPlayer { get; set; }

        public BaseNamedModel BestGoalKeeper { get; set; }

        public TeamModel ChampionTeam { get; set; }

        public TeamModel SecondTeam { get; set; }

        public TeamModel ThirdTeam { get; set; }

        public TeamModel LessGoalsConcededTeam { get; set; }
    }
}
