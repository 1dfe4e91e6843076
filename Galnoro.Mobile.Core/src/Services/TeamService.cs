/*
 * Queries teams through the injected repository. The filter is sent with the teams/ base URL, and
 * a paginated page of TeamModel comes back. The class holds no state beyond the repository.
 */
using Galnoro.Mobile.Core.Infraestructure;
using Galnoro.Mobile.Core.Models;
using System.Threading.Tasks;

namespace Galnoro.Mobile.Core.Services
{
    public class TeamService : ITeamService
    {
        readonly IRepository repository;
        private string BaseApiUrl { get => $"{Galnoro.Mobile.Core.Constants.ApiConstants.BaseApiUrl}teams/"; }

        public TeamService(IRepository repository)
        {
            this.repository = repository;
        }

        public async Task<PaginationResponseModel<TeamModel>> GetTeams(TeamFilterModel filter)
        {
            return await repository.GetAsync<PaginationResponseModel<TeamModel>, TeamFilterModel>(
                BaseApiUrl,
                filter
            );
        }
    }
}
