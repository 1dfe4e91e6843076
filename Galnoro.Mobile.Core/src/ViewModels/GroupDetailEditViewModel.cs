/*
 * Backs a screen that edits a group in place. InitializeAsync copies a GroupModel into bindable
 * properties and builds the reward list. After that, each property setter writes into Group and
 * hands SetValue a callback that sends only the changed field to groupService. Name, Description,
 * the bid flag and the minutes use FieldChanged directly, while the rewards date and time go
 * through RewardsDateChanged, which asks for confirmation first. Reward check and point edits come
 * back through RewardChanged, which keeps SelectedRewards in step and, once RewardsAlreadyLoaded
 * is true, sends an add, replace or remove operation; Group is shared by all of these paths, so
 * InitializeAsync has to run before any binding changes a value.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Galnoro.Mobile.Core.Exceptions;
using Galnoro.Mobile.Core.Models;
using Galnoro.Mobile.Core.Services;
using Galnoro.Mobile.Core.Services.Extensions;
using Xamarin.Forms;

namespace Galnoro.Mobile.Core.ViewModels
{
    public class GroupDetailEditViewModel : BaseViewModel
    {
        private readonly IDialogService dialogService;
        private readonly IRewardService rewardService;
        private readonly IGroupService groupService;
        private readonly ILoggerService loggerService;

        /// <summary>
        /// Stays false while LoadPoints fills the list; RewardChanged still updates SelectedRewards
        /// in that time but calls the server only once this is true.
        /// </summary>
        public bool RewardsAlreadyLoaded { get; set; }

        public ObservableCollection<SingleSelectedRewardViewModel> Rewards { get; set; } =
            new ObservableCollection<SingleSelectedRewardViewModel>();

        /// <summary>
        /// Working set of the group's chosen rewards, matched by reward Id; LoadPoints seeds it
        /// from Group.Points and RewardChanged adds, edits or removes entries.
        /// </summary>
        public IList<GroupPointModel> SelectedRewards { get; set; } = new List<GroupPointModel>();

        public GroupModel Group { get; set; } = new GroupModel();
        /// <summary>
        /// Each of these getters builds a new Command on every read.
        /// </summary>
        public ICommand ShowHelpTimeBidsBeforeStartingCommand => new Command(ShowHelpTimeBidsBeforeStarting);
        public ICommand ShowHelpPodiumDateCommand => new Command(ShowHelpPodiumDate);
        public ICommand ShowRewardDescriptionCommand => new Command<string>(ShowRewardDescription);

        private string name;
        private string description;
        private bool? showBidsBeforeStarting;
        /// <summary>
        /// Lower bound for bid lead time is 15: InitializeAsync raises any smaller stored value to 15.
        /// Starting at 0 lets that first assignment register the field's save timer.
        /// </summary>
        private int minutesBeforeSavingBid;
        private bool isShowingRewardsDate;
        private decimal ammountPrize;
        private decimal ammountByPlayer;
        /// <summary>
        /// Passed as SetValue's last argument alongside FieldChanged for Name, Description and both
        /// amounts; ShowBidsBeforeStarting passes 0, MinutesBeforeSavingBid 800, and the rewards
        /// date and time 2000.
        /// </summary>
        private int timeToSaveData = 1000;
        private DateTime? rewardsDate;
        private TimeSpan? rewardsTime;
        private bool groupAlreadyStarted;
        private bool canEditRewards;

        public GroupDetailEditViewModel(
            IConnectionService connectionService,
            IDialogService dialogService,
            IRewardService rewardService,
            IGroupService groupService
        ) : base(connectionService)
        {
            this.dialogService = dialogService;
            this.rewardService = rewardService;
            this.groupService = groupService;
        }

        public string Name
        {
            get => name;
            set
            {
                SetValue(ref name, value, nameof(Name), false, FieldChanged, timeToSaveData);
                // Group.Name is assigned on every set, whatever SetValue does with the callback.
                Group.Name = value;
            }
        }


        public string Description
        {
            get => description;
            set
            {
                // Blank or whitespace-only text becomes null, e.g. "   " gives null; other text is
                // kept untrimmed, so "abc  " stays "abc  ".
                value = value != null && !value.TrimEnd().Equals(string.Empty) ? value : null;
                SetValue(ref description, value, nameof(Description), false, FieldChanged, timeToSaveData);
                // Copies the field rather than value, so Group gets whatever SetValue stored.
                Group.Description = description;
            }
        }


        public bool? ShowBidsBeforeStarting
        {
            get => showBidsBeforeStarting;
            set
            {
                // Passes 0 as the last SetValue argument, unlike the text fields.
                SetValue(ref showBidsBeforeStarting, value, nameof(ShowBidsBeforeStarting), false, FieldChanged, 0);
                Group.ShowBidsBeforeStarting = value.Value;
            }
        }

        public bool IsShowingRewardsDate
        {
            get => isShowingRewardsDate;
            set => SetValue(ref isShowingRewardsDate, value, nameof(IsShowingRewardsDate));
        }

        public int MinutesBeforeSavingBid
        {
            get => minutesBeforeSavingBid;
            set
            {
                // Uses 800 as the last SetValue argument; Group takes the same number.
                SetValue(ref minutesBeforeSavingBid, value, nameof(MinutesBeforeSavingBid), false, FieldChanged, 800);
                Group.MinutesBeforeSavingBid = value;
            }
        }

        public decimal AmmountByPlayer
        {
            get => ammountByPlayer;
            set
            {
                // FieldChanged has no case for AmmountByPlayer and returns at its default branch
                // without a server call, so only Group.AmmountByPlayer changes.
                SetValue(ref ammountByPlayer, value, nameof(AmmountByPlayer), false, FieldChanged, timeToSaveData);
                Group.AmmountByPlayer = value;
            }
        }

        public decimal AmmountPrize
        {
            get => ammountPrize;
            set
            {
                // As with AmmountByPlayer, FieldChanged ignores this name, so only
                // Group.AmmountPrize is updated.
                SetValue(ref ammountPrize, value, nameof(AmmountPrize), false, FieldChanged, timeToSaveData);
                Group.AmmountPrize = value;
            }
        }

        public DateTime? RewardsDate
        {
            get => rewardsDate;
            set
            {
                // RewardsDateChanged, not FieldChanged, is the callback here, so saving the date
                // needs the user's confirmation.
                SetValue(ref rewardsDate, value, nameof(RewardsDate), false, RewardsDateChanged, 2000);
                // Group.RewardsClosingDate is rebuilt right away, before any confirmation is
                // asked.
                SetRewardsDateTime();
            }
        }

        public TimeSpan? RewardsTime
        {
            get => rewardsTime;
            set
            {
                SetValue(ref rewardsTime, value, nameof(RewardsTime), false, RewardsDateChanged, 2000);
                SetRewardsDateTime();
            }
        }

        public bool GroupAlreadyStarted
        {
            get => groupAlreadyStarted;
            set => SetValue(ref groupAlreadyStarted, value, nameof(GroupAlreadyStarted));
        }

        public bool CanEditRewards
        {
            get => canEditRewards;
            set => SetValue(ref canEditRewards, value, nameof(CanEditRewards));
        }


        public override async Task InitializeAsync(object parameter)
        {
            // parameter must be a GroupModel, or Group becomes null and the next line throws
            // NullReferenceException; Group is set first because every setter below writes into
            // it.
            Group = parameter as GroupModel;
            Name = Group.Name;
            Description = Group.Description;
            ShowBidsBeforeStarting = Group.ShowBidsBeforeStarting;
            AmmountByPlayer = Group.AmmountByPlayer;
            AmmountPrize = Group.AmmountPrize;
            // E.g. a stored 10 becomes 15 and 30 stays 30; the setter also writes the result back
            // to Group.MinutesBeforeSavingBid.
            MinutesBeforeSavingBid = Group.MinutesBeforeSavingBid < 15 ? 15 : Group.MinutesBeforeSavingBid;
            IsShowingRewardsDate = CanShowRewardsDate();
            // The stored UTC closing date is split into local date and time-of-day; on a fresh
            // instance RewardsDate is set while rewardsTime is still null, so SetRewardsDateTime
            // combines them only when RewardsTime is set.
            var rewardClosingDate = Group.RewardsClosingDate.ToLocalTime();
            RewardsDate = rewardClosingDate.Date;
            RewardsTime = rewardClosingDate.TimeOfDay;
            // Compared with UtcNow, so StartingDate is treated as UTC; a started group makes
            // rewards read-only.
            GroupAlreadyStarted = Group.StartingDate < DateTime.UtcNow;
            CanEditRewards = !GroupAlreadyStarted;
            // CanEditRewards has to be set before this call, since LoadPoints copies it into each
            // reward's IsEnabled and TextEnabled.
            await LoadPoints();
        }

        /// <summary>
        /// Does nothing until both parts have values; only year, month, day, hours, minutes and
        /// seconds are used, so a time of 18:30:45.500 gives 18:30:45 local, which is then
        /// converted to UTC for Group.
        /// </summary>
        private void SetRewardsDateTime()
        {
            if (rewardsDate.HasValue && rewardsTime.HasValue)
            {
                var localDate = new DateTime(rewardsDate.Value.Year, rewardsDate.Value.Month, rewardsDate.Value.Day,
                    rewardsTime.Value.Hours, rewardsTime.Value.Minutes, rewardsTime.Value.Seconds);
                Group.RewardsClosingDate = localDate.ToUniversalTime();
            }
        }

        /// <summary>
        /// True when at least one of Group.Points uses one of these seven reward types, and false
        /// for an empty list; each point's Reward must be non-null here.
        /// </summary>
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
            return Group.Points.Any(c => validRewardsForDate.Contains(c.Reward.RewardType));
        }

        private async Task LoadPoints()
        {
            // League.Rewards is a ';'-separated list of reward ids, e.g. "1;4;7"; empty entries are
            // skipped, and int.Parse throws on a non-numeric one.
            var availableRewards = Group.League.Rewards
                .Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(int.Parse)
                .ToArray();
            // Fetches every reward for the group's type, then keeps only those whose Id is in the
            // league's list.
            var rewards = await rewardService.GetRewards(new RewardFilterModel() {GroupType = Group.GroupType});
            foreach (var reward in rewards.Where(c => availableRewards.Contains(c.Id)).ToArray())
            {
                // Reward?.Id tolerates points without a Reward; a match means the reward is
                // already chosen, so it starts checked, shows its points as text, and has an
                // editable text box when rewards can be edited.
                var currentPoint = Group.Points.FirstOrDefault(c => c.Reward?.Id == reward.Id);
                var singleReward = new SingleSelectedRewardViewModel()
                {
                    Reward = reward,
                    Value = currentPoint?.Points.ToString(),
                    IsChecked = currentPoint != null,
                    RewardChanged = RewardChanged,
                    IsEnabled = CanEditRewards,
                    TextEnabled = CanEditRewards && currentPoint != null
                };
                // SelectedRewards starts with the group's current points, so RewardChanged replaces
                // or removes them.
                if (currentPoint != null)
                    SelectedRewards.Add(currentPoint);
                Rewards.Add(singleReward);
            }

            RewardsAlreadyLoaded = true;
        }

        /// <summary>
        /// Called by a SingleSelectedRewardViewModel when its check or points change. Checked and
        /// not yet selected gives add; checked and already selected updates Points in place and
        /// gives replace; unchecked and selected gives remove; unchecked and not selected leaves
        /// option null, so nothing is sent.
        /// </summary>
        private async void RewardChanged(SingleSelectedRewardViewModel reward)
        {
            var selectedReward = SelectedRewards.FirstOrDefault(c => c.Reward.Id == reward.Reward.Id);
            // Points left null become 0, so checking a reward with an empty box sends 0.
            var currentPoint = new GroupPointModel()
            {
                Reward = new RewardModel() {Id = reward.Reward.Id, RewardType = reward.Reward.RewardType},
                Points = reward.Points.GetValueOrDefault()
            };

            JsonOption? option = null;
            if (reward.IsChecked)
            {
                if (selectedReward == null)
                {
                    SelectedRewards.Add(currentPoint);
                    option = JsonOption.add;
                }
                else
                {
                    selectedReward.Points = reward.Points.GetValueOrDefault();
                    option = JsonOption.replace;
                }
            }
            else if (!reward.IsChecked && selectedReward != null)
            {
                SelectedRewards.Remove(selectedReward);
                option = JsonOption.remove;
            }


            if (!RewardsAlreadyLoaded)
            {
                return;
            }

            if (option.HasValue)
            {
                Console.WriteLine(
                    $"Puntos actualizados para group {Group.Id}, reward: {currentPoint.Reward.RewardType}-{currentPoint.Points}, option:{option}");
                try
                {
                    dialogService.ShowLoading();
                    // Sends just the one changed point with its operation, not the whole list.
                    await groupService.UpdateGroupPointsAsync(Group.Id, currentPoint, option.Value);
                    dialogService.HideLoading();
                    dialogService.ShowToast("Puntos actualizados correctamente");
                }
                catch (GalnoroException ex)
                {
                    // On a GalnoroException the method returns here, before Group.Points is
                    // rebuilt.
                    dialogService.HideLoading();
                    await dialogService.ShowDialogBadArgument(ex, "No fue posible actualizar los puntos del grupo");
                    return;
                }

                // Group.Points is rebuilt from SelectedRewards once the server has saved the change.
                Group.Points = SelectedRewards
                    .Select(c => new GroupPointModel()
                    {
                        Reward = new RewardModel() {Id = c.Reward.Id, RewardType = c.Reward.RewardType},
                        Points = c.Points
                    })
                    .ToList();
            }
        }

        /// <summary>
        /// Maps a property name to the server's field key and a string value, then sends one
        /// property update; any other name, such as AmmountByPlayer or AmmountPrize, hits default
        /// and returns with no call.
        /// </summary>
        private async void FieldChanged(string fieldName)
        {
            var value = string.Empty;
            switch (fieldName)
            {
                case nameof(Name):
                    value = Name;
                    fieldName = "name";
                    break;
                case nameof(Description):
                    value = Description;
                    fieldName = "description";
                    break;
                case nameof(ShowBidsBeforeStarting):
                    // For a bool?, ToString gives "True" or "False", and an empty string for null.
                    value = ShowBidsBeforeStarting.ToString();
                    fieldName = "showBidsBeforeStarting";
                    break;
                case nameof(MinutesBeforeSavingBid):
                    value = MinutesBeforeSavingBid.ToString();
                    fieldName = "minutesBeforeSavingBid";
                    break;
                case nameof(RewardsDate):
                case nameof(RewardsTime):
                    // Both date and time send the combined UTC value from Group in round-trip "o"
                    // format, so changing either one sends the full closing date and time.
                    value = Group.RewardsClosingDate.ToString("o", CultureInfo.InvariantCulture);
                    fieldName = "rewardsClosingDate";
                    break;
                default:
                    return;
            }

            try
            {
                Console.WriteLine($"Guardando Bid para campo {fieldName} valor {value}");
                // Loading is hidden both after success and in the GalnoroException handler.
                dialogService.ShowLoading();
                await groupService.UpdateGroupPropertyAsync(Group.Id, fieldName, value);
                dialogService.HideLoading();
                dialogService.ShowToast("Grupo actualizado correctamente");
            }
            catch (GalnoroException ex)
            {
                dialogService.HideLoading();
                // For the code MaxLimitChangesRewardsDate, the server's own message is shown; any
                // other API error gets the generic retry text.
                if (ex.ApiError.Code.Equals("MaxLimitChangesRewardsDate"))
                {
                    await dialogService.ShowError(ex, ex.ApiError.Message);
                }
                else
                {
                    await dialogService.ShowDialogBadArgument(ex, "No fue posible actualizar el grupo, intenta de nuevo");
                }
            }
        }

        private async void ShowHelpTimeBidsBeforeStarting(object obj)
        {
            await dialogService.ShowDialog(
                "Valida is se pueden ver los marcadores de los otros usuarios antes de que los partidos empiecen. Si habilitas esta opción también podrás imprimir un consolidado de marcadores",
                "Ayuda");
        }

        private async void ShowHelpPodiumDate(object obj)
        {
            await dialogService.ShowDialog(
                "Fecha límite para que los usuarios ingresen el podium y/o premios de jugadores. (ej: Goleador, Asistente)");
        }

        private async void ShowRewardDescription(string description)
        {
            await dialogService.ShowDialog(description, "Ayuda");
        }

        /// <summary>
        /// Runs as the SetValue callback for RewardsDate and RewardsTime, and sends the change
        /// through FieldChanged only after the user confirms. Declining sends nothing, but the new
        /// value is already in the property and in Group.RewardsClosingDate.
        /// </summary>
        private async void RewardsDateChanged(string fieldName)
        {
            var result = await dialogService.ShowConfirm(
                "Cambiar esta fecha hará que todos los usuarios sean comunicados del cambio ¿Deseas continuar?",
                "Advertencia");
            if (result)
            {
                FieldChanged(fieldName);
            }
        }
    }
}
