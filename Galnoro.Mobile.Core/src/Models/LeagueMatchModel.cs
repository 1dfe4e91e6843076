using System;

namespace Galnoro.Mobile.Core.Models
{
    public class LeagueMatchModel
    {
        public int Id { get; set; }

        public DateTime StartingDate { get; set; }

        /// <summary>
        /// Group key of the match in the first phase (one of the league's GroupKeys).
        /// </summary>
        public string Group { get; set; }

        public byte Matchday { get; set; }

        /// <summary>
        /// Null while the teams of a later phase are not known yet.
        /// </summary>
        public TeamModel Team1 { get; set; }

        public TeamModel Team2 { get; set; }

        /// <summary>
        /// Real score; null until played.
        /// </summary>
        public short? Team1Goals { get; set; }

        public short? Team2Goals { get; set; }
    }
}
