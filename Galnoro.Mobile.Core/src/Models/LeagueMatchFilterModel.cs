using System;

namespace Galnoro.Mobile.Core.Models
{
    public class LeagueMatchFilterModel
    {
        /// <summary>
        /// Zero-based.
        /// </summary>
        public int Page { get; set; }

        public int? PageSize { get; set; }

        public OrderByLeagueMatch OrderByEnum { get; set; }

        public int? LeagueId { get; set; }

        /// <summary>
        /// 1-based phase of the league.
        /// </summary>
        public short? Phase { get; set; }

        /// <summary>
        /// Only matches starting at or after this UTC time.
        /// </summary>
        public DateTime? FromStartingDate { get; set; }

        /// <summary>
        /// Text searched in the names of both teams.
        /// </summary>
        public string TeamName { get; set; }

        public bool? IncludeHomeMatch { get; set; }
    }
}
