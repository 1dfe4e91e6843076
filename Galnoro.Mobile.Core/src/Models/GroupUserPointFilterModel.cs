/*
 * Paging options for a member's points detail; PageSize may stay null.
 */
namespace Galnoro.Mobile.Core.Models
{
    public class GroupUserPointFilterModel
    {
        /// <summary>
        /// Zero-based.
        /// </summary>
        public int Page { get; set; }

        public int? PageSize { get; set; }
    }
}
