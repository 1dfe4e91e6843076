/*
 * Filter for listing rewards, optionally limited to one group type.
 */
namespace Galnoro.Mobile.Core.Models
{
    public class RewardFilterModel
    {
        public GroupType? GroupType { get; set; }
    }
}
