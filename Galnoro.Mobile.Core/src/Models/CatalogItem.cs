/*
 * An id and name pair, read in lists by Service.GetCatalogItems.
 */
namespace Galnoro.Mobile.Core.Models
{
    public class CatalogItem
    {
        public int Id { get; set; }

        public string Name { get; set; }
    }
}
