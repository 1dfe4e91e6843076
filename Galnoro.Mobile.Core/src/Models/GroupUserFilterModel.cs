/*
 * Paging and ordering options for a list of a group's members; PageSize may stay null.
 */
namespace Galnoro.Mobile.Core.Models
{
    public class GroupUserFilterModel
    {
        /// <summary>
        /// Zero-based.
        /// </summary>
        public int Page { get; set; }

        public int? PageSize { get; set; }

        public OrderByGroupUser OrderByEnum { get; set; }
    }
}
