namespace Galnoro.Mobile.Core.Models
{
    /// <summary>
    /// A player in a team of a league.
    /// </summary>
    public class TeamPlayerModel
    {
        public int Id { get; set; }

        /// <summary>
        /// The player himself; this is what a member picks as scorer, assistant, etc.
        /// </summary>
        public BaseNamedModel Player { get; set; }

        public string Name => Player?.Name;
    }
}
