/*
 * Lets the user pick which rewards a new group awards and how many points each one is worth, from
 * the rewards the league allows for the group type. InitializeAsync takes the group being built,
 * loads the matching rewards from the reward service and wraps each one in a
 * SingleSelectedRewardViewModel. Each row's RewardChanged callback points back here. Those
 * callbacks keep SelectedRewards in step with the rows and broadcast a message on every change.
 * Validate then checks the collected points before the step is left.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Galnoro.Mobile.Core.Constants;
using Galnoro.Mobile.Core.Models;
using Galnoro.Mobile.Core.Services;
using Xamarin.Forms;

namespace Galnoro.Mobile.Core.ViewModels
{
    public class SetRewardsViewModel : BaseViewModel, INewGroupStepViewModel
    {
        #region -- Private properties --

        private readonly IRewardService rewardService;
        private readonly IDialogService dialogService;
        private bool selectAllRewards;
        private string selectAllRewardsText = "Seleccionar todos";

        #endregion

        #region -- Public properties --

        public ObservableCollection<SingleSelectedRewardViewModel> Rewards { get; set; } = new ObservableCollection<SingleSelectedRewardViewModel>();
        /// <summary>
        /// When the group already has points, InitializeAsync replaces this with that same list
        /// object, so edits made by RewardChanged land directly in the group's Points.
        /// </summary>
        public IList<GroupPointModel> SelectedRewards { get; set; } = new List<GroupPointModel>();


        public SetRewardsViewModel(IRewardService rewardService, IDialogService dialogService)
        {
            this.rewardService = rewardService;
            this.dialogService = dialogService;
        }
         
        /// <summary>
        /// Setting this also flips the button caption between the select-all and remove-all
        /// wording.
        /// </summary>
        public bool SelectAllRewards
        {
            get
            {
                return this.selectAllRewards;
            }
            set
            {
                this.SetValue(ref this.selectAllRewards, value);
                SelectAllRewardsText = this.selectAllRewards ? "Quitar todos" : "Seleccionar todos";
            }
        }

        public string SelectAllRewardsText
        {
            get
            {
                return this.selectAllRewardsText;
            }
            set
            {
                this.SetValue(ref this.selectAllRewardsText, value);
            }
        }

        public ICommand ShowRewardDescriptionCommand => new Command<string>(this.ShowRewardDescription);
        public ICommand SwitchSelectAllRewardsCommand => new Command(this.SwitchSelectAllRewards);

        #endregion

        #region -- Public methods --

        public LeagueModel League { get; set; }

        /// <summary>
        /// Expects a NewGroupModel whose League and GroupType are set, because GroupType.Value is
        /// read without a check. The loading indicator is hidden only after LoadRewards finishes.
        /// </summary>
        public override async Task InitializeAsync(object parameter)
        {
            var group = (NewGroupModel)parameter;
            this.SelectedRewards = group.Points ?? new List<GroupPointModel>();
            this.League = group.League;
            this.dialogService.ShowLoading();
            await this.LoadRewards(group.GroupType.Value);
            this.dialogService.HideLoading();
        }

        #endregion

        #region -- Private methods --

        private async Task LoadRewards(GroupType groupType)
        {
            // League.Rewards holds semicolon-separated ids, e.g. "3;7" becomes [3, 7], and only
            // the service rewards with one of those ids are kept.
            var availableRewards = this.League.Rewards.Split(';').Select(int.Parse).ToArray();
            var rewards = (await this.rewardService.GetRewards(new RewardFilterModel { GroupType = groupType })).Where(c => availableRewards.Contains(c.Id));

            foreach (var reward in rewards)
            {
                var selected = this.SelectedRewards?.FirstOrDefault(c => c.Reward?.Id == reward.Id);
                // Initializer order matters: Value and IsChecked are set while RewardChanged is
                // still null, so restoring a saved row's state doesn't feed back into
                // SelectedRewards. The callback is wired only afterwards.
                var singleReward = new SingleSelectedRewardViewModel { Reward = reward, Value = selected?.Points.ToString(), IsChecked = selected != null, RewardChanged = this.RewardChanged };
                this.Rewards.Add(singleReward);
            }
        }

        private async void ShowRewardDescription(string description)
        {
            await this.dialogService.ShowDialog(description, "Ayuda");
        }

        /// <summary>
        /// Mirrors one row into SelectedRewards. A checked row is either added with a copied Id and
        /// RewardType or has its points updated, and an unchecked row is removed. Missing points
        /// become 0, so checking an empty row adds an entry with 0 points that Validate later
        /// rejects.
        /// </summary>
        private void RewardChanged(SingleSelectedRewardViewModel reward)
        {
            var selectedReward = this.SelectedRewards.FirstOrDefault(c => c.Reward.Id == reward.Reward.Id);
            if (reward.IsChecked)
            {
                if (selectedReward == null)
                {
                    this.SelectedRewards.Add(new GroupPointModel { Reward = new RewardModel { Id = reward.Reward.Id, RewardType = reward.Reward.RewardType }, Points = reward.Points.GetValueOrDefault() });
                }
                else
                    selectedReward.Points = reward.Points.GetValueOrDefault();
            }
            else if (!reward.IsChecked && selectedReward != null)
            {
                this.SelectedRewards.Remove(selectedReward);
            }

            MessagingCenter.Send(this, MessagingConstants.RewardSelectedOnCreation);
        }

        /// <summary>
        /// Pushes the current SelectAllRewards state onto every row; each IsChecked change fires
        /// that row's RewardChanged, so SelectedRewards is updated one row at a time.
        /// </summary>
        private void SwitchSelectAllRewards(object obj)
        {
            foreach (var reward in this.Rewards)
            {
                reward.IsChecked = this.SelectAllRewards;
            }
        }

        /// <summary>
        /// Checks run in order and stop at the first failure: nothing selected, then any entry at 0
        /// or less, then any entry above 50. For example, points 10 and 0 fail on the second check.
        /// </summary>
        public bool Validate(out string error)
        {
            error = string.Empty;

            if (this.SelectedRewards == null || this.SelectedRewards.Count == 0)
            {
                error = "Debes seleccionar al menos una característica";
                return false;
            }

            if (this.SelectedRewards.Any(c => c.Points <= 0))
            {
                error = "Hay puntajes seleccionados que no tienen puntos. Válida los puntajes que ingresaste.";
                return false;
            }

            if (this.SelectedRewards.Any(c => c.Points > 50))
            {
                error = "Máximo puedes otorgar 50 puntos. Válida los puntajes que ingresaste.";
                return false;
            }

            return true;
        }

        #endregion
    }
}
