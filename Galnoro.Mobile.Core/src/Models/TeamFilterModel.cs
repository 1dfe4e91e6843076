namespace Galnoro.Mobile.Core.Models
{
    public class TeamFilterModel
    {
        /// <summary>
        /// Zero-based.
        /// </summary>
        public int Page { get; set; }

        public int? PageSize { get; set; }

        public int? LeagueId { get; set; }

        /// <summary>
        /// Text searched in the team's name.
        /// </summary>
        public string Name { get; set; }
    }
}
