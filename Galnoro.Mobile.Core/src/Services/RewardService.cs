/*
 * Fetches rewards from the rewards endpoint with a filter. The result is deserialized into a plain
 * List, not a paginated response, and returned as an IList, with the injected repository doing the
 * request.
 */
using Galnoro.Mobile.Core.Infraestructure;
using Galnoro.Mobile.Core.Models;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Galnoro.Mobile.Core.Services
{
    public class RewardService : IRewardService
    {
        readonly IRepository repository;
        private string BaseApiUrl { get => $"{Galnoro.Mobile.Core.Constants.ApiConstants.BaseApiUrl}rewards/"; }

        public RewardService(IRepository repository)
        {
            this.repository = repository;
        }

        public async Task<IList<RewardModel>> GetRewards(RewardFilterModel filter)
        {
            return await repository.GetAsync<List<RewardModel>, RewardFilterModel>(BaseApiUrl, filter);
        }
    }
}
