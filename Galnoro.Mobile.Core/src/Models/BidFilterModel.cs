/*
 * Paging, sort order and optional group and user filters for a list of bids.
 */
namespace Galnoro.Mobile.Core.Models
{
    public class BidFilterModel
    {
        /// <summary>
        /// Zero-based.
        /// </summary>
        public int Page { get; set; }

        public int? PageSize { get; set; }

        public OrderByBid OrderByEnum { get; set; }

        public int? GroupId { get; set; }

        public int? UserId { get; set; }
    }
}
