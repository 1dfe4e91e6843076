/*
 * Wraps the bid endpoints of the remote API by building URLs under ApiConstants.BaseApiUrl and
 * handing the HTTP work to the injected IRepository. Reads return paged BidModel results, while
 * writes either replace a bid's score fields through a JSON Patch document or create a bid and
 * return its new id.
 */
using Galnoro.Mobile.Core.Constants;
using Galnoro.Mobile.Core.Infraestructure;
using Galnoro.Mobile.Core.Models;
using System.Threading.Tasks;

namespace Galnoro.Mobile.Core.Services
{
    public class BidService : IBidService
    {
        /// <summary>
        /// Every method routes its request through this single instance.
        /// </summary>
        private readonly IRepository repository;

        /// <summary>
        /// Ends with a slash so ids and path segments append directly, e.g. id 42 gives
        /// "...bids/42".
        /// </summary>
        private string BaseApiUrl => ApiConstants.BaseApiUrl + "bids/";

        public BidService(IRepository repository)
        {
            this.repository = repository;
        }

        public async Task<PaginationResponseModel<BidModel>> GetAll(BidFilterModel filter) 
        {
            return await this.repository.GetAsync<PaginationResponseModel<BidModel>, BidFilterModel>(this.BaseApiUrl, filter);
        }

        public async Task<PaginationResponseModel<BidModel>> GetBidsByGroupAndMatch(int groupId, int matchId, BidFilterModel filter) 
        {
            // With groupId 3 and matchId 7 this gives "...bids/3/matches/7/", while the filter
            // still supplies paging and criteria.
            string url = $"{ this.BaseApiUrl }{ groupId }/matches/{ matchId }/";
            return await this.repository.GetAsync<PaginationResponseModel<BidModel>, BidFilterModel>(url, filter);
        }

        public async Task<PaginationResponseModel<BidModel>> GetBidsByUserAndGroup(int userId, int groupId)
        {
            // Built from the API root rather than BaseApiUrl, so userId 5 and groupId 2 give
            // "...users/5/bids/group/2" with no trailing slash and no filter.
            string url = $"{ ApiConstants.BaseApiUrl }users/{ userId }/bids/group/{ groupId }";
            return await this.repository.GetAsync<PaginationResponseModel<BidModel>>(url);
        }

        /// <summary>
        /// All three fields are replaced on every call, including winnerTeamIdOnDraw when it is
        /// null.
        /// </summary>
        public async Task PatchAsync(int id, short team1Goals, short team2Goals, int? winnerTeamIdOnDraw)
        {
            // JSON Patch applies these operations in array order.
            JsonPatchProperty[] patch = new []
            {
                new JsonPatchProperty() { Op = JsonOption.replace, Path = "/team1Goals", Value = team1Goals },
                new JsonPatchProperty() { Op = JsonOption.replace, Path = "/team2Goals", Value = team2Goals },
                new JsonPatchProperty() { Op = JsonOption.replace, Path = "/winnerTeamIdOnDraw", Value = winnerTeamIdOnDraw },
            };

            await this.repository.PatchAsync(this.BaseApiUrl + id.ToString(), patch);
        }

        public async Task<int> PostAsync(BidModel bid)
        {
            var response = await this.repository.PostAsync<InsertedModel, BidModel>(this.BaseApiUrl, bid);            
            
            // The new bid's id comes from the InsertedModel in the response, not from the posted
            // BidModel.
            return response.Id;
        }
    }
}
