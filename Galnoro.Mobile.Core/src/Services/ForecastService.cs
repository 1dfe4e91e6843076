/*
 * Fetches team group point forecasts by handing a filter to the injected repository, which queries
 * the forecasts endpoint under the shared API base URL.
 */
using Galnoro.Mobile.Core.Constants;
using Galnoro.Mobile.Core.Infraestructure;
using Galnoro.Mobile.Core.Models;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Galnoro.Mobile.Core.Services
{
    public class ForecastService : IForecastService
    {
        private readonly IRepository repository;

        /// <summary>
        /// Evaluated on every access, so it reflects whatever ApiConstants.BaseApiUrl holds at call
        /// time.
        /// </summary>
        private string BaseApiUrl => ApiConstants.BaseApiUrl + "forecasts/";

        public ForecastService(IRepository repository)
        {
            this.repository = repository;
        }

        public async Task<IList<TeamGroupPointModel>> Get(ForecastFilterModel filter) 
        {
            return await this.repository.GetAsync<List<TeamGroupPointModel>, ForecastFilterModel>(this.BaseApiUrl, filter);
        }
    }
}
