/*
 * Returns the rewards that match a filter as a plain list, not a page.
 */
using Galnoro.Mobile.Core.Models;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Galnoro.Mobile.Core.Services
{
    public interface IRewardService
    {
        Task<IList<RewardModel>> GetRewards(RewardFilterModel filter);
    }
}
