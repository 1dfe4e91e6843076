namespace Galnoro.Mobile.Core.Models
{
    public class PaginationMetaModel
    {
        /// <summary>
        /// Zero-based, like the Page of the filters.
        /// </summary>
        public int Page { get; set; }

        public int PageSize { get; set; }

        public int TotalCount { get; set; }

        public bool HasNextPage { get; set; }
    }
}
