namespace Galnoro.Mobile.Core.Models
{
    /// <summary>
    /// One line of a member's points detail.
    /// </summary>
    public class GroupUserPointModel
    {
        public string Description { get; set; }

        public int Points { get; set; }
    }
}
