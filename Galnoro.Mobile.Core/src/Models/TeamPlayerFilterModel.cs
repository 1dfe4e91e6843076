namespace Galnoro.Mobile.Core.Models
{
    public class TeamPlayerFilterModel
    {
        /// <summary>
        /// Zero-based.
        /// </summary>
        public int Page { get; set; }

        public int? PageSize { get; set; }

        public OrderByPlayers OrderByEnum { get; set; }

        public int? LeagueId { get; set; }

        /// <summary>
        /// Text searched in the player's name.
        /// </summary>
        public string Name { get; set; }
    }
}
