/*
 * Reads bids as paginated results, filtered by user and group or by group and match, and creates
 * or updates a single bid.
 */
using Galnoro.Mobile.Core.Models;
using System.Threading.Tasks;

namespace Galnoro.Mobile.Core.Services
{
    public interface IBidService
    {
        Task<PaginationResponseModel<BidModel>> GetAll(BidFilterModel filter);
        Task<PaginationResponseModel<BidModel>> GetBidsByUserAndGroup(int userId, int groupId);
        Task<PaginationResponseModel<BidModel>> GetBidsByGroupAndMatch(int groupId, int matchId, BidFilterModel filter);
        /// <summary>
        /// Updates a bid's two goal counts, with an optional winner team id that, by its name,
        /// applies to draws.
        /// </summary>
        Task PatchAsync(int id, short team1Goals, short team2Goals, int? winnerTeamIdOnDraw);
        Task<int> PostAsync(BidModel bid);
    }
}
