/*
 * Builds site-scoped API addresses for equipment data and passes them to helpers inherited from
 * Service. One helper reads the items of the EQUIPMENTS catalog, and the other takes a list of
 * equipment movements. Both addresses are expression-bodied, so each access rebuilds them from the
 * current IdSelectedSite.
 */
using Galnoro.Mobile.Core.Infraestructure;
using Galnoro.Mobile.Core.Infraestructure.Interfaces;
using Galnoro.Mobile.Core.Models;
using Galnoro.Mobile.Core.Services.Interfaces;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Galnoro.Mobile.Core.Services
{
    public class EquipmentService : Service, IEquipmentService
    {
        private string EquipmentCatalogsUrl =>
            ServiceEndpoint + $"/{ApiVersion}/site/{IdSelectedSite}/catalogs/EQUIPMENTS/items";

        /// <summary>
        /// Movements use the site's equipments path rather than the catalogs path.
        /// </summary>
        private string EquipmentMovementUrl => 
            ServiceEndpoint + $"/{ApiVersion}/site/{IdSelectedSite}/equipments/movements";

        public EquipmentService(
            AppSettings appSettings, 
            ISecurityService securityService, 
            IHttpClient client) : base(appSettings, securityService, client)
        {

        }

        public async Task<List<CatalogItem>> GetByEquipments()
        {
            return await GetCatalogItems(EquipmentCatalogsUrl);
        }

        public async Task CreateListEquipments(List<EquipmentMovement> movements)
        {
            await CreateList<EquipmentMovement>(EquipmentMovementUrl, movements);
        }
    }
}
