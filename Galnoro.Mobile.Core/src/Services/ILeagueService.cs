/*
 * Reads leagues, league matches and league players as paginated results driven by filter models,
 * and reads a single match by its id.
 */
using Galnoro.Mobile.Core.Models;
using System.Threading.Tasks;

namespace Galnoro.Mobile.Core.Services
{
    public interface ILeagueService
    {
        Task<PaginationResponseModel<LeagueModel>> GetAll(LeagueFilterModel filter);
        Task<PaginationResponseModel<LeagueMatchModel>> GetAllMatches(LeagueMatchFilterModel filter);
        Task<LeagueMatchModel> GetMatchById(int id);
        Task<PaginationResponseModel<TeamPlayerModel>> GetPlayersByLeague(TeamPlayerFilterModel filter);
    }
}
