using Galnoro.Mobile.Core.Models;

namespace Galnoro.Mobile.Core.ViewModels
{
    public class TeamSelectorViewModel : BaseViewModel
    {
        public RewardType FilterType { get; set; }

        public TeamModel SelectedTeam { get; set; }
    }
}
