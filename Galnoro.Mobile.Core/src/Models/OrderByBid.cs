/*
 * Sort keys for bid lists; the default zero orders by creation date.
 */
namespace Galnoro.Mobile.Core.Models
{
    public enum OrderByBid
    {
        CreationDate = 0,
        Points = 1
    }
}
