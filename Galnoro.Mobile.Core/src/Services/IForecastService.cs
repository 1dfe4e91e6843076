/*
 * Returns team group points for a forecast filter as a plain list, not a page.
 */
using Galnoro.Mobile.Core.Models;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Galnoro.Mobile.Core.Services
{
    public interface IForecastService
    {
        Task<IList<TeamGroupPointModel>> Get(ForecastFilterModel filter);
    }
}
