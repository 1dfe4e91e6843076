namespace Galnoro.Mobile.Core.Models
{
    public class ForecastFilterModel
    {
        public int GroupId { get; set; }

        public int UserId { get; set; }

        public int LeagueId { get; set; }

        /// <summary>
        /// Group key of the league, e.g. "A".
        /// </summary>
        public string Group { get; set; }
    }
}
