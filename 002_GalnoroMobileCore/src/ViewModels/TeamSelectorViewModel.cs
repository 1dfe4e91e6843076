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
    /// Picks a league team for one podium award of the member and saves it.
    /// </summary>
    public class TeamSelectorViewModel : BaseViewModel
    {
        #region Attributes

        private readonly ITeamService teamService;
        private readonly IGroupService groupService;
        private readonly IDialogService dialogService;
        private readonly INavigationService navigationService;
        private readonly IAnalyticsService analyticsService;

        private string title;
        private string searchText;
        private TeamModel selectedTeam;

        #endregion Attributes

        #region Constructors

        public TeamSelectorViewModel(IConnectionService connectionService, ITeamService teamService, IGroupService groupService,
            IDialogService dialogService, INavigationService navigationService, IAnalyticsService analyticsService) : base(connectionService)
        {
            this.teamService = teamService;
            this.groupService = groupService;
            this.dialogService = dialogService;
            this.navigationService = navigationService;
            this.analyticsService = analyticsService;

            // Registered stopped, so each keystroke restarts it and a pause searches once.
            AddEventTimer(nameof(SearchText), () => Device.BeginInvokeOnMainThread(async () => await LoadTeams()));
        }

        #endregion Constructors

        #region Property Getters/Setters

        public int LeagueId { get; set; }

        public GroupUserModel GroupUser { get; set; }

        public RewardType FilterType { get; set; }

        public ObservableCollection<TeamModel> Teams { get; set; } = new ObservableCollection<TeamModel>();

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

        public TeamModel SelectedTeam
        {
            get => selectedTeam;
            set => SetValue(ref selectedTeam, value);
        }

        public ICommand SearchTextChangedCommand => new Command<string>(SearchTextChanged);
        public ICommand TeamSelectedCommand => new Command<TeamModel>(team => SelectedTeam = team);
        public ICommand SaveCommand => new Command(Save);
        public ICommand CloseCommand => new Command(Close);

        #endregion Property Getters/Setters

        /// <summary>
        /// The parameter is the (league id, GroupUserModel, award name) sent by the awards tab.
        /// </summary>
        public override async Task InitializeAsync(object parameter)
        {
            string teamType;
            (LeagueId, GroupUser, teamType) = ((int, GroupUserModel, string))parameter;

            switch (teamType)
            {
                case "Champion":
                    FilterType = RewardType.Champion;
                    Title = "Campeón";
                    break;
                case "Second":
                    FilterType = RewardType.SecondPlace;
                    Title = "Segundo lugar";
                    break;
                case "Third":
                    FilterType = RewardType.ThirdPlace;
                    Title = "Tercer lugar";
                    break;
                case "LessGoals":
                    FilterType = RewardType.LessGoalsConceded;
                    Title = "Valla menos vencida";
                    break;
                default:
                    throw new GalnoroException(GalnoroExceptionCode.InvalidRewardType, $"Tipo de premio no válido: {teamType}");
            }

            await LoadTeams();
        }

        private void SearchTextChanged(string text)
        {
            SearchText = text;
            StartTimer(nameof(SearchText), null);
        }

        private async Task LoadTeams()
        {
            if (!connectionService.IsConnected)
            {
                await dialogService.ShowConnectionError();
                return;
            }

            try
            {
                var result = await teamService.GetTeams(new TeamFilterModel { LeagueId = LeagueId, Name = SearchText, PageSize = 20 });

                Teams.Clear();
                foreach (var team in result.Results)
                {
                    Teams.Add(team);
                }
            }
            catch (GalnoroException e)
            {
                await dialogService.ShowError(e, "Error cargando equipos. Intenta de nuevo.");
            }
        }

        private async void Save()
        {
            if (SelectedTeam == null)
            {
                await dialogService.ShowDialog("Debes seleccionar un equipo", Title);
                return;
            }

            switch (FilterType)
            {
                case RewardType.Champion:
                    GroupUser.ChampionTeam = SelectedTeam;
                    break;
                case RewardType.SecondPlace:
                    GroupUser.SecondTeam = SelectedTeam;
                    break;
                case RewardType.ThirdPlace:
                    GroupUser.ThirdTeam = SelectedTeam;
                    break;
                case RewardType.LessGoalsConceded:
                    GroupUser.LessGoalsConcededTeam = SelectedTeam;
                    break;
            }

            try
            {
                dialogService.ShowLoading();
                await groupService.PatchGroupUserAsync(GroupUser);
                dialogService.HideLoading();
                analyticsService.Track(AnalyticsConstants.RewardsSaved);
                MessagingCenter.Send(this, MessagingConstants.SearchTeamSelected);
                await navigationService.RemoveModalAsync();
            }
            catch (GalnoroException e)
            {
                dialogService.HideLoading();
                await dialogService.ShowDialogBadArgument(e, "No fue posible guardar el equipo, intenta de nuevo");
            }
        }

        private async void Close()
        {
            await navigationService.RemoveModalAsync();
        }
    }
}
