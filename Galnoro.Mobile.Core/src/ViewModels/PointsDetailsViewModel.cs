/*
 * Shows the points a member received in a group, ten per page. InitializeAsync unpacks the group
 * and member and loads page 0. Each LoadPoints call fetches the Filter's page and appends it to
 * Points, so later pages extend the list rather than replace it. NextPage advances the page and
 * reloads. After each load, flags switch between the list and a not-found message and size the
 * list to its rows. Close dismisses the modal.
 */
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
    /// The points a member received in a group, a page at a time.
    /// </summary>
    public class PointsDetailsViewModel : BaseViewModel
    {
        #region Attributes

        private readonly IGroupService groupService;
        private readonly IDialogService dialogService;
        private readonly INavigationService navigationService;

        /// <summary>
        /// Taken from the server's page metadata after each load.
        /// </summary>
        private bool hasNextPage;
        private int listHeight;
        private bool showList;
        private bool showNotFoundItems;

        #endregion Attributes

        #region Constructors

        public PointsDetailsViewModel(IConnectionService connectionService, IGroupService groupService,
            IDialogService dialogService, INavigationService navigationService) : base(connectionService)
        {
            this.groupService = groupService;
            this.dialogService = dialogService;
            this.navigationService = navigationService;
        }

        #endregion Constructors

        #region Property Getters/Setters

        public GroupModel Group { get; set; }

        public GroupUserModel GroupUser { get; set; }

        public GroupUserPointFilterModel Filter { get; set; }

        /// <summary>
        /// Never cleared, so rows from every loaded page pile up here.
        /// </summary>
        public ObservableCollection<GroupUserPointModel> Points { get; set; } = new ObservableCollection<GroupUserPointModel>();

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

        public bool ShowList
        {
            get => showList;
            set => SetValue(ref showList, value);
        }

        public bool ShowNotFoundItems
        {
            get => showNotFoundItems;
            set => SetValue(ref showNotFoundItems, value);
        }

        public ICommand NextPageCommand => new Command(NextPage);
        public ICommand CloseCommand => new Command(Close);

        #endregion Property Getters/Setters

        /// <summary>
        /// The parameter is the (GroupModel, GroupUserModel) pair sent by the members tab.
        /// </summary>
        public override async Task InitializeAsync(object parameter)
        {
            (Group, GroupUser) = ((GroupModel, GroupUserModel))parameter;
            // Pages are counted from 0; each NextPage adds one.
            Filter = new GroupUserPointFilterModel { Page = 0, PageSize = 10 };
            await LoadPoints();
        }

        private async Task LoadPoints()
        {
            if (!connectionService.IsConnected)
            {
                await dialogService.ShowConnectionError();
                return;
            }

            try
            {
                dialogService.ShowLoading();
                // The member is identified by GroupUser.User.Id, not by the group-user record
                // itself.
                var result = await groupService.GetUserPointsDetailByGroupAsync(Group.Id, GroupUser.User.Id, Filter);

                // New rows are appended after those from earlier pages.
                foreach (var point in result.Results)
                {
                    Points.Add(point);
                }

                HasNextPage = result.Meta.HasNextPage;
                // The two flags always hold opposite values. Example: two pages of 10 give 20
                // rows, so ShowList is true and ListHeight is 600.
                ShowList = Points.Count > 0;
                ShowNotFoundItems = !ShowList;
                // About 30 units per row.
                ListHeight = Points.Count * 30;
                dialogService.HideLoading();
            }
            catch (GalnoroException e)
            {
                // Rows loaded by earlier pages stay in the list.
                dialogService.HideLoading();
                await dialogService.ShowError(e, "Error cargando los puntos. Intenta de nuevo.");
            }
        }

        private async void NextPage()
        {
            // The page is raised before loading, so its rows arrive after those already shown.
            Filter.Page++;
            await LoadPoints();
        }

        private async void Close()
        {
            await navigationService.RemoveModalAsync();
        }
    }
}
