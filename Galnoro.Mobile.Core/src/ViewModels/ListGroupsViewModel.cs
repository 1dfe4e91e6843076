/*
 * Lists the signed-in user's groups through one shared filter that starts on active groups, ten
 * per page. InitializeAsync colors the status filter, loads the first page, loads the trivia
 * sub-views only when online, and then offers the rate prompt. LoadGroups is the single loader:
 * switching status resets to page 0 and replaces the rows, while ViewMore raises the page and
 * appends. Every change to the rows ends in UpdateListState, which sizes the list and sets the
 * empty-state flag. Deleting removes the row locally after the server call returns, without
 * reloading.
 */
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows.Input;
using Galnoro.Mobile.Core.Constants;
using Galnoro.Mobile.Core.Exceptions;
using Galnoro.Mobile.Core.Models;
using Galnoro.Mobile.Core.Services;
using Galnoro.Mobile.Core.Services.Extensions;
using Galnoro.Mobile.Core.Views;
using Xamarin.Forms;

namespace Galnoro.Mobile.Core.ViewModels
{
    /// <summary>
    /// My groups: the signed-in user's groups, active or inactive, a page at a time. Also offers
    /// the rate prompt now and then.
    /// </summary>
    public class ListGroupsViewModel : BaseViewModel
    {
        #region Constants

        /// <summary>
        /// The rate prompt is offered at most RateMaxShowedTimes times, RateDaysBetweenPrompts days
        /// apart; the first wait starts the first time the list is shown.
        /// </summary>
        public const int RateMaxShowedTimes = 3;
        public const int RateDaysBetweenPrompts = 7;

        private const int PageSize = 10;
        /// <summary>
        /// Fixed height in units per group row; the list's height is this times the row count, so 4
        /// groups give 1000.
        /// </summary>
        private const int GroupRowHeight = 250;

        #endregion

        #region Fields

        private readonly IGroupService groupService;
        private readonly IDialogService dialogService;
        private readonly INavigationService navigationService;
        private readonly IAnalyticsService analyticsService;
        private readonly ISettingsService settingsService;

        private int heightList;
        private bool canShowViewMore;
        private bool showNoResults;
        private Color activeFilterColor;
        private Color inactiveFilterColor;

        #endregion

        #region Constructors

        public ListGroupsViewModel(IConnectionService connectionService, IGroupService groupService, IDialogService dialogService,
            INavigationService navigationService, IAnalyticsService analyticsService, ISettingsService settingsService) : base(connectionService)
        {
            this.groupService = groupService;
            this.dialogService = dialogService;
            this.navigationService = navigationService;
            this.analyticsService = analyticsService;
            this.settingsService = settingsService;
        }

        #endregion

        #region Properties

        public ObservableCollection<GroupModel> Groups { get; } = new ObservableCollection<GroupModel>();

        /// <summary>
        /// Shared by loading, paging and status switching; its Page decides whether LoadGroups
        /// replaces or appends rows.
        /// </summary>
        public GroupFilterModel Filter { get; } = new GroupFilterModel { PageSize = PageSize, Active = true };

        public int HeightList
        {
            get => heightList;
            set => SetValue(ref heightList, value);
        }

        public bool CanShowViewMore
        {
            get => canShowViewMore;
            set => SetValue(ref canShowViewMore, value);
        }

        public bool ShowNoResults
        {
            get => showNoResults;
            set => SetValue(ref showNoResults, value);
        }

        public Color ActiveFilterColor
        {
            get => activeFilterColor;
            set => SetValue(ref activeFilterColor, value);
        }

        public Color InactiveFilterColor
        {
            get => inactiveFilterColor;
            set => SetValue(ref inactiveFilterColor, value);
        }

        public ICommand FilterByStatusCommand => new Command<string>(FilterByStatus);
        public ICommand ViewMoreCommand => new Command(ViewMore);
        public ICommand ShowDetailCommand => new Command<GroupModel>(ShowDetail);
        public ICommand DeleteGroupCommand => new Command<GroupModel>(DeleteGroup);
        public ICommand NewGroupCommand => new Command(NewGroup);

        #endregion

        #region Methods

        public override async Task InitializeAsync(object parameter)
        {
            SetFilterColors();
            await LoadGroups();

            if (connectionService.IsConnected)
            {
                // The trivia banner asks the server for an active trivia.
                await InitializeSubViewsAsync(parameter);
            }
            // Runs online or offline, after the list and the sub-views have loaded.
            await OfferRateApp();
        }

        /// <summary>
        /// Page 0 replaces the rows; a later page is appended.
        /// </summary>
        private async Task LoadGroups()
        {
            if (!connectionService.IsConnected)
            {
                await dialogService.ShowConnectionError();
                return;
            }

            IsBusy = true;
            // Cleared while loading, so the empty message does not show during a request.
            ShowNoResults = false;
            try
            {
                var result = await groupService.GetAll(Filter);
                // Example: page 0 returns 10 groups and replaces the rows; ViewMore then asks for
                // page 1, and its groups are added after them.
                if (Filter.Page == 0)
                {
                    Groups.Clear();
                }
                foreach (var group in result.Results)
                {
                    Groups.Add(group);
                }
                // The server's paging metadata, not the row count, decides whether View more is
                // offered.
                CanShowViewMore = result.Meta.HasNextPage;
            }
            catch (GalnoroException ex)
            {
                await dialogService.ShowError(ex, "Error cargando grupos. Intenta de nuevo.");
            }
            // Runs after a failed request too, so the busy flag is cleared and the list state
            // reflects whatever rows remain.
            IsBusy = false;
            UpdateListState();
        }

        private void UpdateListState()
        {
            HeightList = Groups.Count * GroupRowHeight;
            // Example: 3 groups give a height of 750 and no empty message; 0 groups give 0 and
            // show it.
            ShowNoResults = Groups.Count == 0;
        }

        private void SetFilterColors()
        {
            // The chosen status label is black and the other takes the fixed hex color;
            // Filter.Active is compared with true and with false explicitly.
            ActiveFilterColor = Filter.Active == true ? Color.Black : Color.FromHex("#656968");
            InactiveFilterColor = Filter.Active == false ? Color.Black : Color.FromHex("#656968");
        }

        private async void FilterByStatus(string status)
        {
            // Any value other than "Active" selects inactive groups.
            Filter.Active = status == "Active";
            // Page 0 makes the next load replace the rows of the previous status.
            Filter.Page = 0;
            SetFilterColors();
            await LoadGroups();
        }

        private async void ViewMore()
        {
            Filter.Page++;
            await LoadGroups();
        }

        private async void ShowDetail(GroupModel group)
        {
            // Tracked before navigating; GroupDetailView receives the group as its parameter,
            // which GroupDetailViewModel reads.
            analyticsService.Track(AnalyticsConstants.GroupDetail);
            await navigationService.NavigateToAsync<GroupDetailView>(group);
        }

        private async void NewGroup()
        {
            analyticsService.Track(AnalyticsConstants.NewGroupClicked);
            await navigationService.NavigateToAsync<NewGroupView>();
        }

        /// <summary>
        /// Only the owner may delete a group, and only after confirming.
        /// </summary>
        private async void DeleteGroup(GroupModel group)
        {
            // Ownership is checked before the prompt, so other users get no response; the
            // connection check comes only after the user confirms.
            if (!group.CanUserEdit
                || !await dialogService.ShowConfirm($"¿Seguro deseas eliminar el grupo {group.Name}?", "Confirmación"))
            {
                return;
            }

            if (!connectionService.IsConnected)
            {
                await dialogService.ShowConnectionError();
                return;
            }

            dialogService.ShowLoading();
            try
            {
                await groupService.Delete(group.Id);
                // The row is removed locally only after the server call returns, and no reload
                // follows. UpdateListState then shows the empty message if it was the last group.
                Groups.Remove(group);
                UpdateListState();
                dialogService.HideLoading();
            }
            catch (GalnoroException ex)
            {
                dialogService.HideLoading();
                await dialogService.ShowDialogBadArgument(ex, "Error eliminando el grupo. Intenta de nuevo.");
            }
        }

        /// <summary>
        /// The first visit only starts the wait; then the prompt comes every RateDaysBetweenPrompts
        /// days until it has been shown RateMaxShowedTimes times.
        /// </summary>
        private async Task OfferRateApp()
        {
            // Trace: the first visit finds no date, stores now and shows nothing. Eight days
            // later, with a count of 0, both tests pass, so the count becomes 1, the date is reset
            // and the prompt opens. After the third showing, the count is 3 and the prompt never
            // opens again.
            var showedTimes = settingsService.GetInt32(AppSettings.RateShowedTimes);
            var lastDateShowed = settingsService.GetDateTime(AppSettings.RateLastDateShowed);

            if (lastDateShowed == null)
            {
                settingsService.AddDateTime(AppSettings.RateLastDateShowed, DateTime.UtcNow);
            }
            else if (showedTimes < RateMaxShowedTimes
                && lastDateShowed.Value.AddDays(RateDaysBetweenPrompts) <= DateTime.UtcNow)
            {
                // The count and the date are stored before the modal opens, so a showing counts
                // even if it is dismissed at once.
                settingsService.AddItem(AppSettings.RateShowedTimes, (showedTimes + 1).ToString());
                settingsService.AddDateTime(AppSettings.RateLastDateShowed, DateTime.UtcNow);
                await navigationService.NavigateToModalAsync<RateAppView>(null);
            }
        }

        #endregion
    }
}
