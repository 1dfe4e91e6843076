/*
 * Drives the screen where the current user picks a group's rewards: top scorer, assistant, best
 * player and goalkeeper, the three podium teams and the team conceding fewest goals.
 * InitializeAsync first decides which rewards the group awards and whether their closing date has
 * passed. It then loads the user's group membership and copies the picked names for the shown
 * rewards only. The Change commands open a player or team selector with the league id, the
 * GroupUser and a reward string. Selectors answer through MessagingCenter, and two handlers write
 * each pick into GroupUser and refresh the matching display name. The Compare commands open a
 * comparison view without any date check.
 */
using Galnoro.Mobile.Core.Constants;
using Galnoro.Mobile.Core.Exceptions;
using Galnoro.Mobile.Core.Infraestructure;
using Galnoro.Mobile.Core.Models;
using Galnoro.Mobile.Core.Services;
using Galnoro.Mobile.Core.Services.Extensions;
using Galnoro.Mobile.Core.Views.Shared;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace Galnoro.Mobile.Core.ViewModels
{
    public class GroupDetailsRewardsViewModel : BaseViewModel
    {
        #region Attributes

        private readonly IGroupService groupService;
        private readonly IDialogService dialogService;
        private readonly IWorkContext workContext;
        private readonly INavigationService navigationService;

        ///Backing Fields
        private bool canShowScorer;
        /// <summary>
        /// Display names of the current picks; LoadGroupUser and the two message handlers set them.
        /// </summary>
        private string goalScorer;
        private string goalAssistant;
        private string bestGoalKeeper;
        private string bestPlayer;
        private string champion;
        private string second;
        private string third;
        private string lessGoals;
        /// <summary>
        /// Holds the logo file name of the team picked for fewest goals conceded; it is null when
        /// that team or its logo is missing.
        /// </summary>
        private string flagLessGoals;
        private bool canShowAssistant;
        private bool canShowBestGoalKeeper;
        private bool canShowBestPlayer;
        private bool canShowLessGoalConceded;
        private bool canShowChampion;
        /// <summary>
        /// True only when champion, second and third place are all shown.
        /// </summary>
        private bool canShowPodium;
        private bool canShowSecond;
        private bool canShowThird;
        private GroupUserModel groupUser;
        /// <summary>
        /// Set from the group's RewardsClosingDate, not from any match date; when true, the Change
        /// commands show a dialog instead of opening a selector.
        /// </summary>
        private bool groupAlreadyStarted;
        private bool canEnableEntries;

        #endregion Attributes

        #region Constructors

        public GroupDetailsRewardsViewModel(IConnectionService connectionService, IGroupService groupService,
            IDialogService dialogService, IWorkContext workContext, INavigationService navigationService) : base(connectionService)
        {
            this.groupService = groupService;
            this.dialogService = dialogService;
            this.workContext = workContext;
            this.navigationService = navigationService;

            // Subscribes once per instance. The sender must be of the selector view model type
            // given, and the handlers read the selection straight from that sender. A selector
            // must send with the same MessagingConstants key for the pick to arrive here.
            MessagingCenter.Subscribe<PlayerSelectorViewModel>(this, MessagingConstants.SearchPlayerSelected, PlayerChangedFromSearching);
            MessagingCenter.Subscribe<TeamSelectorViewModel>(this, MessagingConstants.SearchTeamSelected, TeamChangedFromSearching);
        }

        #endregion Constructors

        #region Property Getters/Setters

        public GroupModel Group { get; set; }
        public bool CanShowScorer
        {
            get => canShowScorer;
            set => this.SetValue(ref canShowScorer, value, nameof(CanShowScorer));
        }
        public string GoalScorer
        {
            get => goalScorer;
            set => this.SetValue(ref goalScorer, value, nameof(GoalScorer));
        }
        public string GoalAssistant
        {
            get => goalAssistant;
            set => this.SetValue(ref goalAssistant, value, nameof(GoalAssistant));
        }
        public string BestGoalKeeper
        {
            get => bestGoalKeeper;
            set => this.SetValue(ref bestGoalKeeper, value, nameof(BestGoalKeeper));
        }
        public string BestPlayer
        {
            get => bestPlayer;
            set => this.SetValue(ref bestPlayer, value, nameof(BestPlayer));
        }
        public string Champion
        {
            get => champion;
            set => this.SetValue(ref champion, value, nameof(Champion));
        }
        public string Second
        {
            get => second;
            set => this.SetValue(ref second, value, nameof(Second));
        }
        public string Third
        {
            get => third;
            set => this.SetValue(ref third, value, nameof(Third));
        }
        public string LessGoals
        {
            get => lessGoals;
            set => this.SetValue(ref lessGoals, value, nameof(LessGoals));
        }
        public string FlagLessGoals
        {
            get => flagLessGoals;
            set => this.SetValue(ref flagLessGoals, value, nameof(FlagLessGoals));
        }
        public bool CanShowAssistant
        {
            get => canShowAssistant;
            set => this.SetValue(ref canShowAssistant, value, nameof(CanShowAssistant));
        }
        public bool CanShowBestGoalKeeper
        {
            get => canShowBestGoalKeeper;
            set => this.SetValue(ref canShowBestGoalKeeper, value, nameof(CanShowBestGoalKeeper));
        }
        public bool CanShowBestPlayer
        {
            get => canShowBestPlayer;
            set => this.SetValue(ref canShowBestPlayer, value, nameof(CanShowBestPlayer));
        }
        public bool CanShowLessGoalConceded
        {
            get => canShowLessGoalConceded;
            set => this.SetValue(ref canShowLessGoalConceded, value, nameof(CanShowLessGoalConceded));
        }
        public bool CanShowChampion
        {
            get => canShowChampion;
            set => this.SetValue(ref canShowChampion, value, nameof(CanShowChampion));
        }
        public bool CanShowPodium
        {
            get => canShowPodium;
            set => this.SetValue(ref canShowPodium, value, nameof(CanShowPodium));
        }
        public bool CanShowSecond
        {
            get => canShowSecond;
            set => this.SetValue(ref canShowSecond, value, nameof(CanShowSecond));
        }
        public bool CanShowThird
        {
            get => canShowThird;
            set => this.SetValue(ref canShowThird, value, nameof(CanShowThird));
        }
        public GroupUserModel GroupUser
        {
            get => groupUser;
            set => this.SetValue(ref groupUser, value, nameof(GroupUser));
        }
        public bool GroupAlreadyStarted
        {
            get => groupAlreadyStarted;
            set => this.SetValue(ref groupAlreadyStarted, value, nameof(GroupAlreadyStarted));
        }
        public bool CanEnableEntries
        {
            get => canEnableEntries;
            set => this.SetValue(ref canEnableEntries, value, nameof(CanEnableEntries));
        }

        /// <summary>
        /// The string argument is passed unchanged to the selector view; the reply handlers below
        /// switch on the selector's FilterType, not on this string.
        /// </summary>
        public ICommand ChangeGoalScorerCommand => new Command(() => { ChangePlayer("GoalScorer"); });
        public ICommand ChangeAssistantCommand => new Command(() => { ChangePlayer("GoalAssistant"); });
        public ICommand ChangeBestPlayerCommand => new Command(() => { ChangePlayer("BestPlayer"); });
        public ICommand ChangeBestGoalKeeperCommand => new Command(() => { ChangePlayer("BestGoalKeeper"); });
        /// <summary>
        /// Team commands open the team selector with the same tuple shape as the player commands.
        /// </summary>
        public ICommand ChangeChampionCommand => new Command(() => { ChangeTeam("Champion"); });
        public ICommand ChangeSecondCommand => new Command(() => { ChangeTeam("Second"); });
        public ICommand ChangeThirdCommand => new Command(() => { ChangeTeam("Third"); });
        public ICommand ChangeLessGoalsCommand => new Command(() => { ChangeTeam("LessGoals"); });

        /// <summary>
        /// Compare commands pass the whole Group and the reward string to the same comparison view
        /// for players and teams alike, and they still work after the closing date.
        /// </summary>
        public ICommand CompareGoalScorerCommand => new Command(() => { ComparePlayer("GoalScorer"); });
        public ICommand CompareAssistantCommand => new Command(() => { ComparePlayer("GoalAssistant"); });
        public ICommand CompareBestPlayerCommand => new Command(() => { ComparePlayer("BestPlayer"); });
        public ICommand CompareBestGoalKeeperCommand => new Command(() => { ComparePlayer("BestGoalKeeper"); });
        public ICommand CompareChampionCommand => new Command(() => { CompareTeam("Champion"); });
        public ICommand CompareSecondCommand => new Command(() => { CompareTeam("Second"); });
        public ICommand CompareThirdCommand => new Command(() => { CompareTeam("Third"); });
        public ICommand CompareLessGoalsCommand => new Command(() => { CompareTeam("LessGoals"); });

        #endregion Property Getters/Setters

        public override async Task InitializeAsync(object parameter)
        {
            // Expects a GroupModel; the closing-date check and ValidateRewardsToShow both
            // dereference Group, and any exception they raise is outside the try below.
            Group = parameter as GroupModel;
            // RewardsClosingDate is compared with UtcNow, so it must be in UTC. Example: a closing
            // time one hour before now makes GroupAlreadyStarted true and CanEnableEntries false,
            // so no selector can be opened.
            GroupAlreadyStarted = Group.RewardsClosingDate < System.DateTime.UtcNow;
            CanEnableEntries = !GroupAlreadyStarted;
            // Must run before LoadGroupUser, which copies names only for rewards whose flags this
            // method sets.
            ValidateRewardsToShow();

            try
            {
                await LoadGroupUser();
            }
            catch (GalnoroException p)
            {
                await dialogService.ShowError(p, "Error cargando usuario. Intenta de nuevo.");
            }
            catch (WebException w)
            {
                await dialogService.ShowError(w);
            }

        }

        /// <summary>
        /// When offline it only shows the connection error, leaving GroupUser and all display names
        /// unset.
        /// </summary>
        private async Task LoadGroupUser()
        {
            if (connectionService.IsConnected)
            {
                GroupUser = await groupService.GetGroupUser(Group.Id, workContext.CurrentUser.Id, true);
                // Group is attached to the loaded GroupUser, the object the Change commands hand
                // to the selectors.
                GroupUser.Group = Group;

                // Each name is copied only when its reward is shown; a reward with no pick yet
                // yields null through the ?. operator.
                if (canShowScorer)
                    GoalScorer = GroupUser.Scorer?.Name;

                if (CanShowAssistant)
                    GoalAssistant = GroupUser.Assistant?.Name;

                if (CanShowBestPlayer)
                    BestPlayer = GroupUser.BestPlayer?.Name;

                if (CanShowBestGoalKeeper)
                    BestGoalKeeper = GroupUser.BestGoalKeeper?.Name;

                if (CanShowChampion)
                    Champion = GroupUser.ChampionTeam?.Name;

                if (CanShowSecond)
                    Second = GroupUser.SecondTeam?.Name;

                if (CanShowThird)
                    Third = GroupUser.ThirdTeam?.Name;

                if (CanShowLessGoalConceded)
                {
                    LessGoals = GroupUser.LessGoalsConcededTeam?.Name;
                    FlagLessGoals = GroupUser.LessGoalsConcededTeam?.Logo?.FileName;
                }
            }
            else
                await dialogService.ShowConnectionError();
        }

        /// <summary>
        /// Each flag is true when any entry in Group.Points carries a reward of that type; the
        /// three podium flags also require GroupType.Rounds. Example: a Rounds group awarding
        /// Champion and SecondPlace but not ThirdPlace shows the first two, hides third and leaves
        /// CanShowPodium false. A group of any other type hides all three, whatever its Points
        /// contain.
        /// </summary>
        private void ValidateRewardsToShow()
        {
            CanShowScorer = Group.Points.Any(c => c.Reward.RewardType == RewardType.GoalScorer);
            CanShowAssistant = Group.Points.Any(c => c.Reward.RewardType == RewardType.GoalAssistant);
            CanShowBestGoalKeeper = Group.Points.Any(c => c.Reward.RewardType == RewardType.BestGoalKeeper);
            CanShowBestPlayer = Group.Points.Any(c => c.Reward.RewardType == RewardType.BestPlayer);
            CanShowLessGoalConceded = Group.Points.Any(c => c.Reward.RewardType == RewardType.LessGoalsConceded);
            CanShowChampion = Group.GroupType == GroupType.Rounds && Group.Points.Any(c => c.Reward.RewardType == RewardType.Champion);
            CanShowSecond = Group.GroupType == GroupType.Rounds && Group.Points.Any(c => c.Reward.RewardType == RewardType.SecondPlace);
            CanShowThird = Group.GroupType == GroupType.Rounds && Group.Points.Any(c => c.Reward.RewardType == RewardType.ThirdPlace);
            CanShowPodium = CanShowChampion && CanShowSecond && CanShowThird;
        }

        /// <summary>
        /// While entries are open, opens the player selector with a (league id, GroupUser, reward
        /// string) tuple; after the closing date it only shows a dialog.
        /// </summary>
        private async void ChangePlayer(string playerType)
        {
            if (!GroupAlreadyStarted)
                await navigationService.NavigateToModalAsync<PlayerSelectorView>((Group.League.Id, GroupUser, playerType));
            else
                await dialogService.ShowDialog("El tiempo limite para ingresar estos datos ya se cumplió. No puedes realizar más modificaciones. Consulta con tu administrador.", "Tiempo cumplido");
        }

        /// <summary>
        /// Same as ChangePlayer, but opens the team selector.
        /// </summary>
        private async void ChangeTeam(string teamType)
        {
            if (!GroupAlreadyStarted)
                await navigationService.NavigateToModalAsync<TeamSelectorView>((Group.League.Id, GroupUser, teamType));
            else
                await dialogService.ShowDialog("El tiempo limite para ingresar estos datos ya se cumplió. No puedes realizar más modificaciones. Consulta con tu administrador.", "Tiempo cumplido");
        }

        private async void ComparePlayer(string playerType)
        {
            await navigationService.NavigateToModalAsync<ComparePlayersView>((Group, playerType));
        }

        /// <summary>
        /// Opens the same ComparePlayersView as ComparePlayer; apart from the parameter name, the
        /// two methods are identical.
        /// </summary>
        private async void CompareTeam(string playerType)
        {
            await navigationService.NavigateToModalAsync<ComparePlayersView>((Group, playerType));
        }
        /// <summary>
        /// Runs when a player selector publishes a selection. The selector's FilterType decides
        /// which GroupUser property and display name change, and any type other than the four
        /// player rewards is ignored. It assumes SelectedPlayer and its Player are set. Nothing
        /// here saves GroupUser, so the change lives only in this instance.
        /// </summary>
        private void PlayerChangedFromSearching(PlayerSelectorViewModel playerSelector)
        {
            switch (playerSelector.FilterType)
            {
                case RewardType.GoalScorer:
                    GroupUser.Scorer = playerSelector.SelectedPlayer.Player;
                    GoalScorer = playerSelector.SelectedPlayer.Player.Name;
                    break;
                case RewardType.GoalAssistant:
                    GroupUser.Assistant = playerSelector.SelectedPlayer.Player;
                    GoalAssistant = playerSelector.SelectedPlayer.Player.Name;
                    break;
                case RewardType.BestPlayer:
                    GroupUser.BestPlayer = playerSelector.SelectedPlayer.Player;
                    BestPlayer = playerSelector.SelectedPlayer.Player.Name;
                    break;
                case RewardType.BestGoalKeeper:
                    GroupUser.BestGoalKeeper = playerSelector.SelectedPlayer.Player;
                    BestGoalKeeper = playerSelector.SelectedPlayer.Player.Name;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Team counterpart of PlayerChangedFromSearching; it stores the selected team object
        /// itself rather than a nested member.
        /// </summary>
        private void TeamChangedFromSearching(TeamSelectorViewModel teamSelector)
        {
            switch (teamSelector.FilterType)
            {
                case RewardType.Champion:
                    GroupUser.ChampionTeam = teamSelector.SelectedTeam;
                    Champion = teamSelector.SelectedTeam.Name;
                    break;
                case RewardType.SecondPlace:
                    GroupUser.SecondTeam = teamSelector.SelectedTeam;
                    Second = teamSelector.SelectedTeam.Name;
                    break;
                case RewardType.ThirdPlace:
                    GroupUser.ThirdTeam = teamSelector.SelectedTeam;
                    Third = teamSelector.SelectedTeam.Name;
                    break;
                case RewardType.LessGoalsConceded:
                    GroupUser.LessGoalsConcededTeam = teamSelector.SelectedTeam;
                    // The flag is refreshed from the team just stored, so it stays in step with
                    // LessGoals; a team without a logo sets the flag to null.
                    FlagLessGoals = GroupUser.LessGoalsConcededTeam?.Logo?.FileName;
                    LessGoals = teamSelector.SelectedTeam.Name;
                    break;
                default:
                    break;
            }
        }
    }
}
