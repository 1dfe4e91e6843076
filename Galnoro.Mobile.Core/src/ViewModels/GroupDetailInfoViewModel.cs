/*
 * Shows a group's settings read-only. InitializeAsync takes a GroupModel and fills display
 * properties from it, and ShowHelpCommand opens a dialog with a tapped reward's description.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Galnoro.Mobile.Core.Models;
using Galnoro.Mobile.Core.Services;
using Xamarin.Forms;

namespace Galnoro.Mobile.Core.ViewModels
{
    public class GroupDetailInfoViewModel : BaseViewModel
    {
        private readonly IDialogService dialogService;
        public ObservableCollection<GroupPointModel> Points { get; set; } = new ObservableCollection<GroupPointModel>();

        private bool isShowingRewardsDate;
        private string rewardsDate;
        private int minutesBeforeSavingBid;
        private int listHeight;
        private string description;

        public GroupDetailInfoViewModel(
            IConnectionService connectionService,
            IDialogService dialogService
        ) : base(connectionService)
        {
            this.dialogService = dialogService;
        }

        public bool IsShowingRewardsDate
        {
            get => isShowingRewardsDate;
            set => SetValue(ref isShowingRewardsDate, value, nameof(IsShowingRewardsDate));
        }

        public string RewardsDate
        {
            get => rewardsDate;
            set => SetValue(ref rewardsDate, value, nameof(RewardsDate));
        }

        public GroupModel Group { get; set; }
        /// <summary>
        /// A new Command is built on each read.
        /// </summary>
        public ICommand ShowHelpCommand => new Command<GroupPointModel>(ShowHelp);

        public int ListHeight
        {
            get => listHeight;
            set => SetValue(ref listHeight, value, nameof(ListHeight));
        }

        public string Description
        {
            get => description;
            set => SetValue(ref description, value, nameof(Description));
        }

        public int MinutesBeforeSavingBid
        {
            get => minutesBeforeSavingBid;
            set => SetValue(ref minutesBeforeSavingBid, value, nameof(MinutesBeforeSavingBid));
        }

        public override Task InitializeAsync(object parameter)
        {
            // parameter must be a GroupModel; Group has to be set before LoadPoints and the reads
            // below.
            Group = parameter as GroupModel;
            LoadPoints();
            // A null or whitespace description is shown as "-".
            Description = !string.IsNullOrWhiteSpace(Group.Description) ? Group.Description : "-";
            IsShowingRewardsDate = CanShowRewardsDate();
            // The stored value is UTC; it is shown in local time.
            RewardsDate = Group.RewardsClosingDate.ToLocalTime().ToString();
            // Shown as stored, without the floor of 15 that the edit view model applies.
            MinutesBeforeSavingBid = Group.MinutesBeforeSavingBid;
            return base.InitializeAsync(parameter);
        }

        private bool CanShowRewardsDate()
        {
            var validRewardsForDate = new[]
            {
                RewardType.BestGoalKeeper,
                RewardType.BestPlayer,
                RewardType.Champion,
                RewardType.GoalAssistant,
                RewardType.GoalScorer,
                RewardType.SecondPlace,
                RewardType.ThirdPlace
            };
            // True if any point uses one of the seven listed reward types; false when there are no
            // points.
            return Group.Points.Any(c => validRewardsForDate.Contains(c.Reward.RewardType));
        }

        private void LoadPoints()
        {
            foreach (var point in Group.Points)
            {
                Points.Add(point);
            }

            // Grows by 43 per point: 3 points give 129, and no points give 0.
            ListHeight = Group.Points.Count * 43;
        }

        private async void ShowHelp(GroupPointModel point)
        {
            // Shows the reward's Description; point and its Reward must be non-null.
            await dialogService.ShowDialog(point.Reward.Description, "Ayuda");
        }
    }
}
