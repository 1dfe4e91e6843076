/*
 * A quantity paired with an int catalog item id.
 */
namespace Galnoro.Mobile.Core.Models
{
    public class EquipmentMovement
    {
        public int CatalogItemId { get; set; }

        public int Quantity { get; set; }
    }
}
