/*
 * Paging metadata of an answer: whether a further page exists.
 */
namespace Galnoro.Mobile.Core.Models
{
    public class PaginationMetaModel
    {
        public bool HasNextPage { get; set; }
    }
}
