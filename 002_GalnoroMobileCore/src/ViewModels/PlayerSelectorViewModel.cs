using Galnoro.Mobile.Core.Models;

namespace Galnoro.Mobile.Core.ViewModels
{
    public class PlayerSelectorViewModel : BaseViewModel
    {
        public RewardType FilterType { get; set; }

        public TeamPlayerModel SelectedPlayer { get; set; }
    }
}
