/*
 * Specialises the generic reward selector for league players. It supplies the Spanish item words,
 * the four player awards with the member field each one writes, a player search by league and
 * name, and the message sent after a save. Players and SelectedPlayer expose the base's protected
 * collection and selection to the view under player names.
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
    /// Picks a league player for one award of the member and saves it.
    /// </summary>
    public class PlayerSelectorViewModel : RewardSelectorViewModel<TeamPlayerModel>
    {
        #region Attributes

        private readonly ILeagueService leagueService;

        #endregion Attributes

        #region Constructors

        public PlayerSelectorViewModel(IConnectionService connectionService, ILeagueService leagueService, IGroupService groupService,
            IDialogService dialogService, INavigationService navigationService, IAnalyticsService analyticsService)
            : base(connectionService, groupService, dialogService, navigationService, analyticsService, "jugador", "jugadores",
                  new Dictionary<string, (RewardType, string, Action<GroupUserModel, TeamPlayerModel>)>
                  {
                      // The keys must match the award name passed when the selector opens, or
                      // InitializeAsync throws. Each setter copies the Player of the chosen
                      // TeamPlayerModel onto the member's field for that award.
                      ["GoalScorer"] = (RewardType.GoalScorer, "Goleador", (user, player) => user.Scorer = player.Player),
                      ["GoalAssistant"] = (RewardType.GoalAssistant, "Asistente", (user, player) => user.Assistant = player.Player),
                      ["BestPlayer"] = (RewardType.BestPlayer, "Mejor jugador", (user, player) => user.BestPlayer = player.Player),
                      ["BestGoalKeeper"] = (RewardType.BestGoalKeeper, "Mejor arquero", (user, player) => user.BestGoalKeeper = player.Player),
                  })
        {
            this.leagueService = leagueService;
        }

        #endregion Constructors

        #region Property Getters/Setters

        /// <summary>
        /// Returns the base's Items instance, so the base's Clear and Add calls show in this list.
        /// </summary>
        public ObservableCollection<TeamPlayerModel> Players => Items;

        public TeamPlayerModel SelectedPlayer
        {
            get => SelectedItem;
            set => SelectedItem = value;
        }

        /// <summary>
        /// A tap only records the selection; nothing is saved until SaveCommand runs.
        /// </summary>
        public ICommand PlayerSelectedCommand => new Command<TeamPlayerModel>(player => SelectedPlayer = player);

        #endregion Property Getters/Setters

        /// <summary>
        /// Only one page of 20 is requested. SearchText is null until the user types.
        /// </summary>
        protected override Task<PaginationResponseModel<TeamPlayerModel>> Search() =>
            leagueService.GetPlayersByLeague(new TeamPlayerFilterModel { LeagueId = LeagueId, Name = SearchText, PageSize = 20 });

        /// <summary>
        /// The sender is this concrete type, so only subscribers registered for
        /// PlayerSelectorViewModel receive it.
        /// </summary>
        protected override void SendSelected() => MessagingCenter.Send(this, MessagingConstants.SearchPlayerSelected);
    }
}
