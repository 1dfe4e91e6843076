/*
 * A named reward with its description and reward type.
 */
namespace Galnoro.Mobile.Core.Models
{
    public class RewardModel : BaseNamedModel
    {
        public string Description { get; set; }

        public RewardType RewardType { get; set; }
    }
}
