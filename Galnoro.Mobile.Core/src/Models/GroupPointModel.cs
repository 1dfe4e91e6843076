namespace Galnoro.Mobile.Core.Models
{
    /// <summary>
    /// Points a group gives for a reward.
    /// </summary>
    public class GroupPointModel
    {
        public RewardModel Reward { get; set; }

        public int Points { get; set; }
    }
}
