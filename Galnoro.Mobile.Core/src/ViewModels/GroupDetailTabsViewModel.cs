/*
 * Drives the four-tab bar of a group's detail. The constructor builds the Bids, Users, Rewards and
 * Info tabs, all in the plain style, and CurrentTab starts at None, so no tab is highlighted. A
 * tap runs ChangeTabCommand, which sets CurrentTab and restyles every tab. It then broadcasts the
 * tab through MessagingCenter under GroupDetailTabChanged, and GroupDetailViewModel swaps in that
 * tab's view.
 */
using Galnoro.Mobile.Core.Constants;
using System.Windows.Input;
using Xamarin.Forms;

namespace Galnoro.Mobile.Core.ViewModels
{
    /// <summary>
    /// The tab bar of a group's detail. A tap restyles the bar and tells the page which tab to show.
    /// </summary>
    public class GroupDetailTabsViewModel : BaseViewModel
    {
        #region Fields
        /// <summary>
        /// Style names given to the tab labels; once a tab has been chosen, exactly one tab carries
        /// SelectedStyle.
        /// </summary>
        private const string SelectedStyle = "tab_selected_label";
        private const string PlainStyle = "tab_noselected_label";

        private DetailTabType currentTab = DetailTabType.None;
        #endregion

        #region Constructors
        public GroupDetailTabsViewModel()
        {
            BidsTab = new DetailTabViewModel { Type = DetailTabType.Bids, Name = "Marcadores", Icon = "ico_tab_bids.png", Style = PlainStyle };
            UsersTab = new DetailTabViewModel { Type = DetailTabType.Users, Name = "Integrantes", Icon = "ico_tab_users.png", Style = PlainStyle };
            RewardsTab = new DetailTabViewModel { Type = DetailTabType.Rewards, Name = "Premios", Icon = "ico_tab_rewards.png", Style = PlainStyle };
            InfoTab = new DetailTabViewModel { Type = DetailTabType.Info, Name = "Info", Icon = "ico_tab_info.png", Style = PlainStyle };
        }
        #endregion

        #region Properties
        public DetailTabViewModel BidsTab { get; }

        public DetailTabViewModel UsersTab { get; }

        public DetailTabViewModel RewardsTab { get; }

        public DetailTabViewModel InfoTab { get; }

        public DetailTabType CurrentTab
        {
            get => currentTab;
            set
            {
                SetValue(ref currentTab, value);
                // Restyles on every set, even when the value is unchanged, so the bar always
                // matches CurrentTab.
                SetStyles();
            }
        }
        #endregion

        #region Commands
        public ICommand ChangeTabCommand => new Command<DetailTabType>(ChangeTab);
        #endregion

        #region Methods
        private void ChangeTab(DetailTabType tab)
        {
            CurrentTab = tab;
            // Sent after CurrentTab is set, so the bar already shows the new tab before
            // GroupDetailViewModel.ShowTab builds its view.
            MessagingCenter.Send(this, MessagingConstants.GroupDetailTabChanged, tab);
        }

        private void SetStyles()
        {
            foreach (var tab in new[] { BidsTab, UsersTab, RewardsTab, InfoTab })
            {
                // Example: with CurrentTab Users, UsersTab gets tab_selected_label and the other
                // three get tab_noselected_label; with None, all four stay plain.
                tab.Style = tab.Type == CurrentTab ? SelectedStyle : PlainStyle;
            }
        }
        #endregion
    }
}
