using Galnoro.Mobile.Core.Constants;
using Galnoro.Mobile.Core.Exceptions;
using Galnoro.Mobile.Core.Models;
using Galnoro.Mobile.Core.Services;
using Galnoro.Mobile.Core.Services.Extensions;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace Galnoro.Mobile.Core.ViewModels
{
    /// <summary>
    /// Picks a league player for one award of the member and saves it.
    /// </summary>
    public class PlayerSelectorViewModel : BaseViewModel
    {
        #region Attributes

        private readonly ILeagueService leagueService;
        private readonly IGroupService groupService;
        private readonly IDialogService dialogService;
        private readonly INavigationService navigationService;
        private readonly IAnalyticsService analyticsService;

        private string title;
        private string searchText;
        private TeamPlayerModel selectedPlayer;

        #endregion Attributes

        #region Constructors

        public PlayerSelectorViewModel(IConnectionService connectionService, ILeagueService leagueService, IGroupService groupService,
            IDialogService dialogService, INavigationService navigationService, IAnalyticsService analyticsService) : base(connectionService)
        {
            this.leagueService = leagueService;
            this.groupService = groupService;
            this.dialogService = dialogService;
            this.navigationService = navigationService;
            this.analyticsService = analyticsService;

            // Registered stopped, so each keystroke restarts it and a pause searches once.
            AddEventTimer(nameof(SearchText), () => Device.BeginInvokeOnMainThread(async () => await LoadPlayers()));
        }

        #endregion Constructors

        #region Property Getters/Setters

        public int LeagueId { get; set; }

        public GroupUserModel GroupUser { get; set; }

        public RewardType FilterType { get; set; }

        public ObservableCollection<TeamPlayerModel> Players { get; set; } = new ObservableCollection<TeamPlayerModel>();

        public string Title
        {
            get => title;
            set => SetValue(ref title, value);
        }

        public string SearchText
        {
            get => searchText;
            set => SetValue(ref searchText, value);
        }

        public TeamPlayerModel SelectedPlayer
        {
            get => selectedPlayer;
            set => SetValue(ref selectedPlayer, value);
        }

        public ICommand SearchTextChangedCommand => new Command<string>(SearchTextChanged);
        public ICommand PlayerSelectedCommand => new Command<TeamPlayerModel>(player => SelectedPlayer = player);
        public ICommand SaveCommand => new Command(Save);
        public ICommand CloseCommand => new Command(Close);

        #endregion Property Getters/Setters

        /// <summary>
        /// The parameter is the (league id, GroupUserModel, award name) sent by the awards tab.
        /// </summary>
        public override async Task InitializeAsync(object parameter)
        {
            string playerType;
            (LeagueId, GroupUser, playerType) = ((int, GroupUserModel, string))parameter;

            switch (playerType)
            {
                case "GoalScorer":
                    FilterType = RewardType.GoalScorer;
                    Title = "Goleador";
                    break;
                case "GoalAssistant":
                    FilterType = RewardType.GoalAssistant;
                    Title = "Asistente";
                    break;
                case "BestPlayer":
                    FilterType = RewardType.BestPlayer;
                    Title = "Mejor jugador";
                    break;
                case "BestGoalKeeper":
                    FilterType = RewardType.BestGoalKeeper;
                    Title = "Mejor arquero";
                    break;
                default:
                    throw new GalnoroException(GalnoroExceptionCode.InvalidRewardType, $"Tipo de premio no válido: {playerType}");
            }

            await LoadPlayers();
        }

        private void SearchTextChanged(string text)
        {
            SearchText = text;
            StartTimer(nameof(SearchText), null);
        }

        private async Task LoadPlayers()
        {
            if (!connectionService.IsConnected)
            {
                await dialogService.ShowConnectionError();
                return;
            }

            try
            {
                var result = await leagueService.GetPlayersByLeague(new TeamPlayerFilterModel { LeagueId = LeagueId, Name = SearchText, PageSize = 20 });

                Players.Clear();
                foreach (var player in result.Results)
                {
                    Players.Add(player);
                }
            }
            catch (GalnoroException e)
            {
                await dialogService.ShowError(e, "Error cargando jugadores. Intenta de nuevo.");
            }
        }

        private async void Save()
        {
            if (SelectedPlayer == null)
            {
                await dialogService.ShowDialog("Debes seleccionar un jugador", Title);
                return;
            }

            switch (FilterType)
            {
                case RewardType.GoalScorer:
                    GroupUser.Scorer = SelectedPlayer.Player;
                    break;
                case RewardType.GoalAssistant:
                    GroupUser.Assistant = SelectedPlayer.Player;
                    break;
                case RewardType.BestPlayer:
                    GroupUser.BestPlayer = SelectedPlayer.Player;
                    break;
                case RewardType.BestGoalKeeper:
                    GroupUser.BestGoalKeeper = SelectedPlayer.Player;
                    break;
            }

            try
            {
                dialogService.ShowLoading();
                await groupService.PatchGroupUserAsync(GroupUser);
                dialogService.HideLoading();
                analyticsService.Track(AnalyticsConstants.RewardsSaved);
                MessagingCenter.Send(this, MessagingConstants.SearchPlayerSelected);
                await navigationService.RemoveModalAsync();
            }
            catch (GalnoroException e)
            {
                dialogService.HideLoading();
                await dialogService.ShowDialogBadArgument(e, "No fue posible guardar el jugador, intenta de nuevo");
            }
        }

        private async void Close()
        {
            await navigationService.RemoveModalAsync();
        }
    }
}
