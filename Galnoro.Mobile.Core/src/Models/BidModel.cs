namespace Galnoro.Mobile.Core.Models
{
    /// <summary>
    /// A user's predicted score for a match in a group.
    /// </summary>
    public class BidModel
    {
        public int Id { get; set; }

        public GroupModel Group { get; set; }

        public LeagueMatchModel LeagueMatch { get; set; }

        public UserModel User { get; set; }

        public TeamModel Team1 { get; set; }

        public TeamModel Team2 { get; set; }

        public short? Team1Goals { get; set; }

        public short? Team2Goals { get; set; }

        /// <summary>
        /// Points the bid earned once the match is played.
        /// </summary>
        public int Points { get; set; }

        /// <summary>
        /// Place of the bid in a compared list of bids.
        /// </summary>
        public int Position { get; set; }

        public string UserName => User?.Name;

        public string Score => $"{Team1Goals}-{Team2Goals}";
    }
}
