namespace Galnoro.Mobile.Core.Models
{
    /// <summary>
    /// A team's row in a group's positions table, as forecast from the user's bids.
    /// </summary>
    public class TeamGroupPointModel
    {
        public TeamModel Team { get; set; }

        public int Position { get; set; }

        public int GamesPlayed { get; set; }

        public int GamesWon { get; set; }

        public int GamesDraw { get; set; }

        public int GamesLost { get; set; }

        public int GoalsDifference { get; set; }

        public int Points { get; set; }
    }
}
