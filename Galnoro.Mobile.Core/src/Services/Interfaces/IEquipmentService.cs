/*
 * Async contract for reading equipment catalog items and saving a list of equipment movements in
 * one call.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Galnoro.Mobile.Core.Models;

namespace Galnoro.Mobile.Core.Services.Interfaces
{
    public interface IEquipmentService
    {
        Task<List<CatalogItem>> GetByEquipments();

        Task CreateListEquipments(List<EquipmentMovement> movements);
    }
}
