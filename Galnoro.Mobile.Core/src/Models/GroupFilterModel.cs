namespace Galnoro.Mobile.Core.Models
{
    public class GroupFilterModel
    {
        /// <summary>
        /// Zero-based.
        /// </summary>
        public int Page { get; set; }

        public int? PageSize { get; set; }

        /// <summary>
        /// True: the active groups; false: the inactive ones; null: all.
        /// </summary>
        public bool? Active { get; set; }
    }
}
