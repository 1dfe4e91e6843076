/*
 * Backs the group-details step of new-group creation. InitializeAsync takes the NewGroupModel
 * being built, and most property setters write their value both to a backing field and into that
 * model, so the model holds what the form shows. The rewards closing date is edited as separate
 * date and time parts, which SetRewardsDateTime recombines into Group.RewardsClosingDate. Setters
 * for validated fields call ThrowValidForm, which runs Validate and sends a MessagingCenter
 * message the first time the form passes. The two help commands only show dialogs.
 */
using Galnoro.Mobile.Core.Constants;
using Galnoro.Mobile.Core.Models;
using Galnoro.Mobile.Core.Services;
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace Galnoro.Mobile.Core.ViewModels
{
    public class SetDetailsViewModel : BaseViewModel, INewGroupStepViewModel
    {
        private string name;
        private string description;
        private bool showBidsBeforeStarting;
        private bool isShowingRewardsDate;
        private int ammountPrize;
        private int ammountByPlayer;
        /// <summary>
        /// Per-instance flag that is set by ThrowValidForm and never cleared, including by
        /// InitializeAsync.
        /// </summary>
        private bool validMessageAlreadyThrown;
        private DateTime rewardsDate;
        private TimeSpan rewardsTime;
        /// <summary>
        /// Replaced in InitializeAsync by the caller's model. The empty model created in the
        /// constructor only receives values from setters called before that.
        /// </summary>
        private NewGroupModel Group { get; set; }

        private int minutesBeforeSavingBid = 15; // Valor por defecto

        private readonly IDialogService dialogService;

        public SetDetailsViewModel(IDialogService dialogService)
        {
            Group = new NewGroupModel();
            this.dialogService = dialogService;
        }

        public string Name
        {
            get { return name; }
            set
            {
                SetValue(ref name, value);
                Group.Name = value;
                ThrowValidForm();
            }
        }

        public string Description
        {
            get { return description; }
            set
            {
                // Blank or whitespace-only text becomes null, so an empty description skips the
                // length rule in Validate. Other text is kept untrimmed, so "abc  " counts as 5
                // characters and fails the 10-character minimum.
                value = value != null && !value.TrimEnd().Equals(string.Empty) ? value : null;
                SetValue(ref description, value);
                Group.Description = description;
                ThrowValidForm();
            }
        }

        public bool ShowBidsBeforeStarting
        {
            get { return showBidsBeforeStarting; }
            set
            {
                SetValue(ref showBidsBeforeStarting, value);
                Group.ShowBidsBeforeStarting = value;
            }
        }

        public bool IsShowingRewardsDate
        {
            get { return isShowingRewardsDate; }
            set
            {
                SetValue(ref isShowingRewardsDate, value);
            }
        }

        public int MinutesBeforeSavingBid
        {
            get { return minutesBeforeSavingBid; }
            set
            {
                SetValue(ref minutesBeforeSavingBid, value);
                Group.MinutesBeforeSavingBid = value;
                ThrowValidForm();
            }
        }

        public int AmmountByPlayer
        {
            get { return ammountByPlayer; }
            set
            {
                SetValue(ref ammountByPlayer, value);
                Group.AmmountByPlayer = value;
            }
        }

        public int AmmountPrize
        {
            get { return ammountPrize; }
            set
            {
                SetValue(ref ammountPrize, value);
                Group.AmmountPrize = value;
            }
        }

        public DateTime RewardsDate
        {
            get { return rewardsDate; }
            set
            {
                SetValue(ref rewardsDate, value);
                SetRewardsDateTime();
                ThrowValidForm();
            }
        }

        public TimeSpan RewardsTime
        {
            get { return rewardsTime; }
            set
            {
                SetValue(ref rewardsTime, value);
                SetRewardsDateTime();
                ThrowValidForm();
            }
        }

        public ICommand ShowHelpTimeBidsBeforeStartingCommand => new Command(ShowHelpTimeBidsBeforeStarting);

        public ICommand ShowHelpPodiumDateCommand => new Command(ShowHelpPodiumDate);

        public override Task InitializeAsync(object parameter)
        {
            // Group is assigned first so the setters below write into the caller's model rather
            // than the constructor's placeholder.
            Group = (NewGroupModel)parameter;
            Name = Group.Name;
            Description = Group.Description;
            ShowBidsBeforeStarting = Group.ShowBidsBeforeStarting;
            AmmountByPlayer = Group.AmmountByPlayer;
            AmmountPrize = Group.AmmountPrize;
            // Stored values under 15 are raised to 15, so 12 becomes 15 while 20 stays 20.
            // Validate itself only rejects values under 10.
            MinutesBeforeSavingBid = Group.MinutesBeforeSavingBid < 15 ? 15 : Group.MinutesBeforeSavingBid;
            // Must run after Group is assigned, because it reads Group.Points. Validate checks the
            // rewards date only while this flag is true.
            IsShowingRewardsDate = CanShowRewardsDate();
            var startingDate = GetDefaultStartingDate();
            // Setting the date first recombines it with the previous time part.
            // Group.RewardsClosingDate holds the full default only after RewardsTime is set on the
            // next line.
            RewardsDate = startingDate.Date;
            RewardsTime = startingDate.TimeOfDay;

            return base.InitializeAsync(parameter);
        }

        private DateTime GetDefaultStartingDate()
        {
            // An existing closing date wins. Otherwise the league's start is used if it is later
            // than the current UTC time. A null StartingDate makes that comparison false and falls
            // back to one day after the current local time.
            return Group.RewardsClosingDate ?? (Group.League.StartingDate > DateTime.UtcNow
                ? Group.League.StartingDate.Value
                : DateTime.Now.AddDays(1));
        }

        private void SetRewardsDateTime()
        {
            // Only the date and whole hours, minutes and seconds are copied, so milliseconds are
            // dropped and the result's Kind is Unspecified.
            Group.RewardsClosingDate = new DateTime(rewardsDate.Year, rewardsDate.Month, rewardsDate.Day,
                rewardsTime.Hours, rewardsTime.Minutes, rewardsTime.Seconds);
        }

        private async void ShowHelpTimeBidsBeforeStarting(object obj)
        {
            await dialogService.ShowDialog("Valida is se pueden ver los marcadores de los otros usuarios antes de que los partidos empiecen. Si habilitas esta opción también podrás imprimir un consolidado de marcadores", "Ayuda", null);
        }

        private async void ShowHelpPodiumDate(object obj)
        {
            await dialogService.ShowDialog(@"Fecha límite para que los usuarios ingresen el podium y/o premios de jugadores. (ej: Goleador, Asistente)", null, null);
        }

        private bool CanShowRewardsDate()
        {
            var validRewardsForDate = new RewardType[] {
                RewardType.BestGoalKeeper, RewardType.BestPlayer, RewardType.Champion,
                RewardType.GoalAssistant, RewardType.GoalScorer, RewardType.SecondPlace,
                RewardType.ThirdPlace };

            // True when any point rule's reward is one of the seven listed types. An empty Points
            // collection gives false.
            return Group.Points.Any(c => validRewardsForDate.Contains(c.Reward.RewardType));
        }

        public bool Validate(out string error)
        {
            error = string.Empty;
            var isValid = true;

            // Checks run in order and stop at the first failure, so error carries a single
            // message.
            if (string.IsNullOrWhiteSpace(Group.Name))
            {
                error = "Debes ingresar un nombre";
                isValid = false;
            }
            else if (!string.IsNullOrWhiteSpace(Group.Name) && Group.Name.Length < 5)
            {
                error = "El nombre debe tener al menos 5 letras";
                isValid = false;
            }
            else if (Group.Description != null && Group.Description.Length < 10)
            {
                error = "La descripción debe tener al menos 10 letras";
                isValid = false;
            }
            else if (Group.MinutesBeforeSavingBid < 10)
            {
                error = "El tiempo para ingresar marcadores no puede ser menor a 10 minutos antes";
                isValid = false;
            }
            else if (
                IsShowingRewardsDate
                &&
                Group.RewardsClosingDate > Group.League.ClosingDate
            )
            {
                // A lifted comparison is false when either date is null, so a league without
                // ClosingDate skips this check. Reaching this line means ClosingDate has a value
                // to format.
                error = $"La fecha de cierre para podium debe ser menor a {Group.League.ClosingDate.Value.ToLocalTime().ToString("yyyy/MM/dd HH:mm")}";
                isValid = false;
            }
            else if (
                IsShowingRewardsDate
                &&
                Group.RewardsClosingDate < Group.League.StartingDate
            )
            {
                error = $"La fecha de cierre para podium debe ser mayor a {Group.League.StartingDate.Value.ToLocalTime().ToString("yyyy/MM/dd HH:mm")}";
                isValid = false;
            }

            return isValid;
        }

        private void ThrowValidForm()
        {
            // Validate runs only until the first success, after which edits send nothing further,
            // valid or not. The setters already run this during InitializeAsync, so a complete
            // group can send the message before the form is touched.
            if (!validMessageAlreadyThrown && Validate(out string error))
            {
                MessagingCenter.Send(this, MessagingConstants.SetDetailsOnCreation);
                validMessageAlreadyThrown = true;
            }
        }
    }
}
