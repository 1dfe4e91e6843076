/*
 * Pages through the teams that match a TeamFilterModel.
 */
using Galnoro.Mobile.Core.Models;
using System.Threading.Tasks;

namespace Galnoro.Mobile.Core.Services
{
    public interface ITeamService
    {
        Task<PaginationResponseModel<TeamModel>> GetTeams(TeamFilterModel filter);
    }
}
