namespace Galnoro.Mobile.Core.Models
{
    public class LeagueFilterModel
    {
        public int? PageSize { get; set; }

        public bool? Active { get; set; }

        /// <summary>
        /// Name of the LeagueModel property to order by, e.g. "DisplayOrder".
        /// </summary>
        public string OrderBy { get; set; }
    }
}
