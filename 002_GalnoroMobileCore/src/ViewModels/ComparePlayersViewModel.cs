using Galnoro.Mobile.Core.Exceptions;
using Galnoro.Mobile.Core.Models;
using Galnoro.Mobile.Core.Services;
using Galnoro.Mobile.Core.Services.Extensions;
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace Galnoro.Mobile.Core.ViewModels
{
    /// <summary>
    /// Lists every member of the group with their pick for one award, a page at a time.
    /// </summary>
    public class ComparePlayersViewModel : BaseViewModel
    {
        #region Attributes

        private readonly IGroupService groupService;
        private readonly IDialogService dialogService;
        private readonly INavigationService navigationService;

        private string title;
        private bool hasNextPage;
        private int listHeight;
        private Func<GroupUserModel, BaseNamedModel> getPick;

        #endregion Attributes

        #region Constructors

        public ComparePlayersViewModel(IConnectionService connectionService, IGroupService groupService,
            IDialogService dialogService, INavigationService navigationService) : base(connectionService)
        {
            this.groupService = groupService;
            this.dialogService = dialogService;
            this.navigationService = navigationService;
        }

        #endregion Constructors

        #region Property Getters/Setters

        public GroupModel Group { get; set; }

        public GroupUserFilterModel Filter { get; set; }

        public ObservableCollection<UserPick> Users { get; set; } = new ObservableCollection<UserPick>();

        public string Title
        {
            get => title;
            set => SetValue(ref title, value);
        }

        public bool HasNextPage
        {
            get => hasNextPage;
            set => SetValue(ref hasNextPage, value);
        }

        public int ListHeight
        {
            get => listHeight;
            set => SetValue(ref listHeight, value);
        }

        public ICommand NextPageCommand => new Command(NextPage);
        public ICommand CloseCommand => new Command(Close);

        #endregion Property Getters/Setters

        /// <summary>
        /// The parameter is the (GroupModel, award name) sent by the awards tab.
        /// </summary>
        public override async Task InitializeAsync(object parameter)
        {
            string type;
            (Group, type) = ((GroupModel, string))parameter;

            switch (type)
            {
                case "GoalScorer":
                    Title = "Goleador";
                    getPick = c => c.Scorer;
                    break;
                case "GoalAssistant":
                    Title = "Asistente";
                    getPick = c => c.Assistant;
                    break;
                case "BestPlayer":
                    Title = "Mejor jugador";
                    getPick = c => c.BestPlayer;
                    break;
                case "BestGoalKeeper":
                    Title = "Mejor arquero";
                    getPick = c => c.BestGoalKeeper;
                    break;
                case "Champion":
                    Title = "Campeón";
                    getPick = c => c.ChampionTeam;
                    break;
                case "Second":
                    Title = "Segundo lugar";
                    getPick = c => c.SecondTeam;
                    break;
                case "Third":
                    Title = "Tercer lugar";
                    getPick = c => c.ThirdTeam;
                    break;
                case "LessGoals":
                    Title = "Valla menos vencida";
                    getPick = c => c.LessGoalsConcededTeam;
                    break;
                default:
                    throw new GalnoroException(GalnoroExceptionCode.InvalidRewardType, $"Tipo de premio no válido: {type}");
            }

            Filter = new GroupUserFilterModel { Page = 0, PageSize = 10, OrderByEnum = OrderByGroupUser.Name };
            await LoadUsers();
        }

        private async Task LoadUsers()
        {
            if (!connectionService.IsConnected)
            {
                await dialogService.ShowConnectionError();
                return;
            }

            try
            {
                dialogService.ShowLoading();
                var result = await groupService.GetUsersByGroup(Group.Id, Filter);

                foreach (var user in result.Results)
                {
                    Users.Add(new UserPick { Name = user.User?.Name, Detail = getPick(user)?.Name ?? "Sin seleccionar" });
                }

                HasNextPage = result.Meta.HasNextPage;
                // About 60 units per row with its detail line.
                ListHeight = Users.Count * 60;
                dialogService.HideLoading();
            }
            catch (GalnoroException e)
            {
                dialogService.HideLoading();
                await dialogService.ShowError(e, "Error cargando integrantes. Intenta de nuevo.");
            }
        }

        private async void NextPage()
        {
            Filter.Page++;
            await LoadUsers();
        }

        private async void Close()
        {
            await navigationService.RemoveModalAsync();
        }

        /// <summary>
        /// One row: the member and the name of their pick.
        /// </summary>
        public class UserPick
        {
            public string Name { get; set; }

            public string Detail { get; set; }
        }
    }
}
