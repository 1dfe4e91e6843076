using Galnoro.Mobile.Core.Models;

namespace Galnoro.Mobile.Core.ViewModels
{
    public class BidViewModel : BaseViewModel
    {
        public LeagueMatchModel Match { get; set; }

        public BidModel Bid { get; set; }

        public GroupModel Group { get; set; }
    }
}
