/*
 * Backs the members tab of a group's detail. GroupDetailViewModel passes the group to
 * InitializeAsync, which sets up a filter ordered by points with ten per page and loads page 0.
 * LoadUsers is the single loader: NextPage raises Filter.Page and appends, while DeleteUser resets
 * the page to 0 and reloads from the start. Inviting and removing depend on Group.CanUserEdit, and
 * inviting opens the invite modal with the group.
 */
using Galnoro.Mobile.Core.Exceptions;
using Galnoro.Mobile.Core.Models;
using Galnoro.Mobile.Core.Services;
using Galnoro.Mobile.Core.Services.Extensions;
using Galnoro.Mobile.Core.Views.Shared;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace Galnoro.Mobile.Core.ViewModels
{
    /// <summary>
    /// Members tab: the group's ranking a page at a time; the owner invites and removes members.
    /// </summary>
    public class GroupDetailUsersViewModel : GroupDetailBaseViewModel
    {
        #region Attributes

        private readonly IGroupService groupService;
        private readonly IDialogService dialogService;
        private readonly INavigationService navigationService;

        private bool hasNextPage;
        private int listHeight;
        private string lastMatchUpdated;
        private bool canShowLastMatch;

        #endregion Attributes

        #region Constructors

        public GroupDetailUsersViewModel(IConnectionService connectionService, IGroupService groupService,
            IDialogService dialogService, INavigationService navigationService) : base(connectionService)
        {
            this.groupService = groupService;
            this.dialogService = dialogService;
            this.navigationService = navigationService;
        }

        #endregion Constructors

        #region Property Getters/Setters

        /// <summary>
        /// Bound list of ranking rows; LoadUsers clears it only for page 0, so later pages add to
        /// it.
        /// </summary>
        public ObservableCollection<GroupUserModel> Users { get; set; } = new ObservableCollection<GroupUserModel>();

        public GroupUserFilterModel Filter { get; set; }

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

        public string LastMatchUpdated
        {
            get => lastMatchUpdated;
            set => SetValue(ref lastMatchUpdated, value);
        }

        public bool CanShowLastMatch
        {
            get => canShowLastMatch;
            set => SetValue(ref canShowLastMatch, value);
        }

        public ICommand NextPageCommand => new Command(NextPage);
        public ICommand ShowDetailCommand => new Command<GroupUserModel>(ShowDetail);
        public ICommand AddUserCommand => new Command(AddUser);
        public ICommand DeleteUserCommand => new Command<int>(DeleteUser);

        #endregion Property Getters/Setters

        public override async Task InitializeAsync(object parameter)
        {
            Group = parameter as GroupModel;
            // Page 0 makes the first LoadUsers replace whatever rows were there.
            Filter = new GroupUserFilterModel { Page = 0, PageSize = 10, OrderByEnum = OrderByGroupUser.Points };
            await LoadUsers();
        }

        /// <summary>
        /// Page 0 starts the list again; later pages are appended.
        /// </summary>
        private async Task LoadUsers()
        {
            // Offline, nothing is requested and the list keeps its rows.
            if (!connectionService.IsConnected)
            {
                await dialogService.ShowConnectionError();
                return;
            }

            try
            {
                dialogService.ShowLoading();
                var result = await groupService.GetUsersByGroup(Group.Id, Filter);

                // Example: page 0 with 10 results leaves 10 rows; page 1 with 4 more appends them,
                // for 14.
                if (Filter.Page == 0)
                    Users.Clear();

                foreach (var user in result.Results)
                {
                    Users.Add(user);
                }

                // HasNextPage comes from the server's paging metadata, not from the row count.
                HasNextPage = result.Meta.HasNextPage;
                LastMatchUpdated = result.AdditionalData;
                // AdditionalData holds the last match update text; a blank or null value hides it.
                CanShowLastMatch = !string.IsNullOrWhiteSpace(LastMatchUpdated);
                // About 45 units per row.
                ListHeight = Users.Count * 45;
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
            // The page is raised before loading, so page 1 is the second page and is appended to
            // the first.
            Filter.Page++;
            await LoadUsers();
        }

        private async void ShowDetail(GroupUserModel groupUser)
        {
            // The modal receives a tuple of the group and the chosen member.
            await navigationService.NavigateToModalAsync<PointsDetailsView>((Group, groupUser));
        }

        private async void AddUser()
        {
            // Members who cannot edit get no response at all. The owner's invite modal receives
            // the group, which InviteUsersViewModel reads in InitializeAsync.
            if (Group.CanUserEdit)
                await navigationService.NavigateToModalAsync<InviteUsersView>(Group);
        }

        private async void DeleteUser(int userId)
        {
            // The permission check comes first, so non-owners never see the confirmation.
            if (!Group.CanUserEdit || !await dialogService.ShowConfirm("¿Deseas eliminar este integrante del grupo?", "Confirmación"))
                return;

            try
            {
                dialogService.ShowLoading();
                await groupService.DeleteUserAsync(Group.Id, userId);
                dialogService.HideLoading();
                dialogService.ShowToast("Integrante eliminado correctamente");
            }
            catch (GalnoroException e)
            {
                dialogService.HideLoading();
                await dialogService.ShowDialogBadArgument(e, "No fue posible eliminar el integrante, intenta de nuevo");
            }

            // Runs whether the delete succeeded or not, reloading the ranking from its first page;
            // after a failure, the unchanged list is fetched again.
            Filter.Page = 0;
            await LoadUsers();
        }
    }
}
