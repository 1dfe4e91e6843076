/*
 * Specializes RewardSelectorViewModel for league teams. The constructor passes the singular and
 * plural nouns and a table that maps each award key to its RewardType, a display title and a
 * setter that stores the chosen team on the GroupUserModel. Search asks the team service for a
 * page of up to 20 teams filtered by LeagueId with SearchText as the name, and SendSelected
 * broadcasts SearchTeamSelected. Teams and SelectedTeam only expose the base's Items and
 * SelectedItem under team names for binding.
 */
using Galnoro.Mobile.Core.Constants;
using Galnoro.Mobile.Core.Models;
using Galnoro.Mobile.Core.Services;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace Galnoro.Mobile.Core.ViewModels
{
    /// <summary>
    /// Picks a league team for one podium award of the member and saves it.
    /// </summary>
    public class TeamSelectorViewModel : RewardSelectorViewModel<TeamModel>
    {
        #region Attributes

        private readonly ITeamService teamService;

        #endregion Attributes

        #region Constructors

        public TeamSelectorViewModel(IConnectionService connectionService, ITeamService teamService, IGroupService groupService,
            IDialogService dialogService, INavigationService navigationService, IAnalyticsService analyticsService)
            : base(connectionService, groupService, dialogService, navigationService, analyticsService, "equipo", "equipos",
                  new Dictionary<string, (RewardType, string, Action<GroupUserModel, TeamModel>)>
                  {
                      // Four award keys, for example "Second" maps to RewardType.SecondPlace, the
                      // title "Segundo lugar", and a setter that writes the team into
                      // user.SecondTeam.
                      ["Champion"] = (RewardType.Champion, "Campeón", (user, team) => user.ChampionTeam = team),
                      ["Second"] = (RewardType.SecondPlace, "Segundo lugar", (user, team) => user.SecondTeam = team),
                      ["Third"] = (RewardType.ThirdPlace, "Tercer lugar", (user, team) => user.ThirdTeam = team),
                      ["LessGoals"] = (RewardType.LessGoalsConceded, "Valla menos vencida", (user, team) => user.LessGoalsConcededTeam = team),
                  })
        {
            this.teamService = teamService;
        }

        #endregion Constructors

        #region Property Getters/Setters

        public ObservableCollection<TeamModel> Teams => Items;

        public TeamModel SelectedTeam
        {
            get => SelectedItem;
            set => SelectedItem = value;
        }

        /// <summary>
        /// Only sets SelectedTeam, which writes the base's SelectedItem.
        /// </summary>
        public ICommand TeamSelectedCommand => new Command<TeamModel>(team => SelectedTeam = team);

        #endregion Property Getters/Setters

        protected override Task<PaginationResponseModel<TeamModel>> Search() =>
            teamService.GetTeams(new TeamFilterModel { LeagueId = LeagueId, Name = SearchText, PageSize = 20 });

        /// <summary>
        /// The message carries no payload; receivers read the selection from the sender.
        /// </summary>
        protected override void SendSelected() => MessagingCenter.Send(this, MessagingConstants.SearchTeamSelected);
    }
}
