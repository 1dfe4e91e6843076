/*
 * Lists each member of a group with the pick they made for one award. InitializeAsync takes a
 * (GroupModel, award name) pair and looks the name up in rewardTypes. The lookup gives a title and
 * a function that reads the matching pick from a member row. LoadUsers then fetches members a page
 * at a time and turns each one into a UserPick row. NextPage advances the filter's page and
 * appends the next batch, and Close removes the modal.
 */
using Galnoro.Mobile.Core.Exceptions;
using Galnoro.Mobile.Core.Models;
using Galnoro.Mobile.Core.Services;
using Galnoro.Mobile.Core.Services.Extensions;
using System;
using System.Collections.Generic;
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
        /// <summary>
        /// Chosen from rewardTypes by InitializeAsync and applied to each loaded member; LoadUsers
        /// relies on it being set first.
        /// </summary>
        private Func<GroupUserModel, BaseNamedModel> getPick;

        /// <summary>
        /// Each award name with its title and the member's pick for it.
        /// </summary>
        private static readonly IDictionary<string, (string Title, Func<GroupUserModel, BaseNamedModel> GetPick)> rewardTypes =
            new Dictionary<string, (string, Func<GroupUserModel, BaseNamedModel>)>
            {
                // Team picks fit here because TeamModel derives from BaseNamedModel; keys are
                // matched exactly and case-sensitively.
                ["GoalScorer"] = ("Goleador", c => c.Scorer),
                ["GoalAssistant"] = ("Asistente", c => c.Assistant),
                ["BestPlayer"] = ("Mejor jugador", c => c.BestPlayer),
                ["BestGoalKeeper"] = ("Mejor arquero", c => c.BestGoalKeeper),
                ["Champion"] = ("Campeón", c => c.ChampionTeam),
                ["Second"] = ("Segundo lugar", c => c.SecondTeam),
                ["Third"] = ("Tercer lugar", c => c.ThirdTeam),
                ["LessGoals"] = ("Valla menos vencida", c => c.LessGoalsConcededTeam),
            };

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
            // The parameter must be a (GroupModel, string) tuple; the cast fails on anything else.
            string type;
            (Group, type) = ((GroupModel, string))parameter;

            // An award name not in rewardTypes throws a GalnoroException with code
            // InvalidRewardType before anything is loaded.
            if (!rewardTypes.TryGetValue(type, out var reward))
                throw new GalnoroException(GalnoroExceptionCode.InvalidRewardType, $"Tipo de premio no válido: {type}");

            (Title, getPick) = reward;

            // The first page holds 10 members, ordered by name.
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
                // Uses the Group and Filter set in InitializeAsync.
                var result = await groupService.GetUsersByGroup(Group.Id, Filter);

                foreach (var user in result.Results)
                {
                    // A member with no pick for this award shows "Sin seleccionar"; a row without
                    // a user gets a null name.
                    Users.Add(new UserPick { Name = user.User?.Name, Detail = getPick(user)?.Name ?? "Sin seleccionar" });
                }

                // Tells the view whether another page can be requested.
                HasNextPage = result.Meta.HasNextPage;
                // About 60 units per row with its detail line.
                ListHeight = Users.Count * 60;
                dialogService.HideLoading();
            }
            catch (GalnoroException e)
            {
                // Only GalnoroException is caught; the overlay is hidden before the error dialog.
                dialogService.HideLoading();
                await dialogService.ShowError(e, "Error cargando integrantes. Intenta de nuevo.");
            }
        }

        private async void NextPage()
        {
            // Pages add up in Users, so loading page 1 after page 0 appends rows 11 to 20.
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
