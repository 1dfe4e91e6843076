/*
 * Read-only queries for leagues, matches and team players. Each method passes a filter or an id to
 * the injected repository and returns the deserialized result. Matches use their own matches/
 * base, not leagues/.
 */
using Galnoro.Mobile.Core.Infraestructure;
using Galnoro.Mobile.Core.Models;
using System.Threading.Tasks;

namespace Galnoro.Mobile.Core.Services
{
    public class LeagueService : ILeagueService
    {
        readonly IRepository repository;
        private string BaseApiUrl { get => $"{Galnoro.Mobile.Core.Constants.ApiConstants.BaseApiUrl}leagues/"; }
        private string BaseApiUrlMatches { get => $"{Galnoro.Mobile.Core.Constants.ApiConstants.BaseApiUrl}matches/"; }

        public LeagueService(IRepository repository)
        {
            this.repository = repository;
        }

        public async Task<PaginationResponseModel<LeagueMatchModel>> GetAllMatches(LeagueMatchFilterModel filter)
        {
            return await repository.GetAsync<PaginationResponseModel<LeagueMatchModel>, LeagueMatchFilterModel>(
                BaseApiUrlMatches,
                filter
            );
        }

        /// <summary>
        /// No trailing slash follows the id; for example, id 12 gives matches/12.
        /// </summary>
        public async Task<LeagueMatchModel> GetMatchById(int id)
        {
            string url = $"{BaseApiUrlMatches}{id}";
            return await repository.GetAsync<LeagueMatchModel>(url);
        }

        /// <summary>
        /// The URL is built inline from teams/players/, not from either base property, so any
        /// narrowing of the results comes only from the filter object.
        /// </summary>
        public async Task<PaginationResponseModel<TeamPlayerModel>> GetPlayersByLeague(TeamPlayerFilterModel filter)
        {
            string baseApiUrlTeamPlayers = $"{Galnoro.Mobile.Core.Constants.ApiConstants.BaseApiUrl}teams/players/";
            return await repository.GetAsync<PaginationResponseModel<TeamPlayerModel>, TeamPlayerFilterModel>(
                baseApiUrlTeamPlayers,
                filter
            );
        }

        public async Task<PaginationResponseModel<LeagueModel>> GetAll(LeagueFilterModel filter)
        {
            return await repository.GetAsync<PaginationResponseModel<LeagueModel>, LeagueFilterModel>(
                BaseApiUrl,
                filter
            );
        }
    }
}
