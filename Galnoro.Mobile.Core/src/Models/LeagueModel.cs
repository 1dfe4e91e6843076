using System;

namespace Galnoro.Mobile.Core.Models
{
    public class LeagueModel : BaseNamedModel
    {
        public FileModel Logo { get; set; }

        public TournamentType TournamentType { get; set; }

        public bool Active { get; set; }

        public bool Opened { get; set; }

        public int DisplayOrder { get; set; }

        public DateTime? StartingDate { get; set; }

        public DateTime? ClosingDate { get; set; }

        /// <summary>
        /// ';'-separated phase names; phase n (1-based) is the n-th name.
        /// </summary>
        public string PhaseNames { get; set; }

        /// <summary>
        /// 1-based position in PhaseNames.
        /// </summary>
        public int CurrentPhase { get; set; }

        /// <summary>
        /// ';'-separated group keys of the first phase, e.g. "A;B;C"; a single key means no groups.
        /// </summary>
        public string GroupKeys { get; set; }

        /// <summary>
        /// ';'-separated ids of the rewards the league offers, e.g. "1;4;7".
        /// </summary>
        public string Rewards { get; set; }
    }
}
