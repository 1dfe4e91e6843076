/*
 * Hosts a group's detail page and decides what fills it. InitializeAsync takes the group: a
 * Match-type group gets GroupDetailMatchView with no tabs, and any other group opens the Bids tab.
 * While the page is visible, it listens for GroupDetailTabChanged from GroupDetailTabsViewModel
 * and calls ShowTab. ShowTab builds a fresh view for the tab and initializes that view's view
 * model with the same group.
 */
using Galnoro.Mobile.Core.Constants;
using Galnoro.Mobile.Core.Exceptions;
using Galnoro.Mobile.Core.Models;
using Galnoro.Mobile.Core.Services;
using Galnoro.Mobile.Core.Views.Shared;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Galnoro.Mobile.Core.ViewModels
{
    /// <summary>
    /// A group's page: a one-match group shows its match alone, any other group a tab bar and the
    /// view of the current tab, built anew each time the tab is shown.
    /// </summary>
    public class GroupDetailViewModel : BaseViewModel
    {
        #region Fields
        private GroupModel group;
        private View currentPage;
        private DetailTabType currentTab = DetailTabType.None;
        private bool canShowTabs;
        #endregion

        #region Constructors
        public GroupDetailViewModel(IConnectionService connectionService) : base(connectionService)
        {
        }
        #endregion

        #region Properties
        public GroupModel Group
        {
            get => group;
            set => SetValue(ref group, value);
        }

        public View CurrentPage
        {
            get => currentPage;
            set => SetValue(ref currentPage, value);
        }

        public DetailTabType CurrentTab
        {
            get => currentTab;
            set => SetValue(ref currentTab, value);
        }

        public bool CanShowTabs
        {
            get => canShowTabs;
            set => SetValue(ref canShowTabs, value);
        }
        #endregion

        #region Methods
        public override async Task InitializeAsync(object parameter)
        {
            Group = (GroupModel)parameter;
            // Only a group whose type is Match hides the tab bar.
            CanShowTabs = Group.GroupType != GroupType.Match;

            if (CanShowTabs)
            {
                await ShowTab(DetailTabType.Bids);
            }
            else
            {
                await ShowPage(new GroupDetailMatchView());
            }
        }

        public override Task AppearingAsync()
        {
            // Unsubscribing first keeps a single handler when the page appears again, so one tap
            // does not rebuild the tab twice.
            MessagingCenter.Unsubscribe<GroupDetailTabsViewModel, DetailTabType>(this, MessagingConstants.GroupDetailTabChanged);
            MessagingCenter.Subscribe<GroupDetailTabsViewModel, DetailTabType>(this, MessagingConstants.GroupDetailTabChanged, async (sender, tab) => await ShowTab(tab));

            return base.AppearingAsync();
        }

        public override Task DisappearingAsync()
        {
            // Stops tab messages while the page is hidden.
            MessagingCenter.Unsubscribe<GroupDetailTabsViewModel, DetailTabType>(this, MessagingConstants.GroupDetailTabChanged);

            return base.DisappearingAsync();
        }

        public async Task ShowTab(DetailTabType tab)
        {
            // The view is built before CurrentTab changes, so a tab with no view throws from
            // GetTabView and leaves CurrentTab as it was.
            var page = GetTabView(tab);
            CurrentTab = tab;

            await ShowPage(page);
        }

        private View GetTabView(DetailTabType tab)
        {
            switch (tab)
            {
                case DetailTabType.Bids:
                    return new GroupDetailBidsView();
                case DetailTabType.Users:
                    return new GroupDetailUsersView();
                case DetailTabType.Rewards:
                    return new GroupDetailsRewardsView();
                case DetailTabType.Info:
                    // The owner edits the group where the members only read it.
                    return Group.CanUserEdit ? (View)new GroupDetailEditView() : new GroupDetailInfoView();
                default:
                    // None, or any value not listed above, has no view.
                    throw new GalnoroException(GalnoroExceptionCode.InvalidView, $"No view for the tab {tab}");
            }
        }

        private async Task ShowPage(View page)
        {
            CurrentPage = page;

            // Each tab view's binding context is a BaseViewModel whose InitializeAsync receives
            // the group, as GroupDetailUsersViewModel does. CurrentPage is set first, so the view
            // shows while it loads.
            await (page.BindingContext as BaseViewModel).InitializeAsync(Group);
        }
        #endregion
    }
}
