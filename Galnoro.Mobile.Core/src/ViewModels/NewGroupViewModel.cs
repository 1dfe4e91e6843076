/*
 * Runs the new group wizard as a list of step views. InitializeAsync goes to index 0, and
 * ShowStepAsync creates that step's view by reflection and hands one shared NewGroupModel to its
 * view model. Step view models send MessagingCenter messages as their input changes, and
 * StepChanged then re-validates to recolour the next button. Next validates the shown step, copies
 * its choices into the model, and then either advances or, on the last step, inserts the group and
 * opens it. Back keeps a complete step's choices and steps back. Changing the type or the league
 * clears the match and points picked so far.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Input;
using Galnoro.Mobile.Core.Constants;
using Galnoro.Mobile.Core.Exceptions;
using Galnoro.Mobile.Core.Models;
using Galnoro.Mobile.Core.Services;
using Galnoro.Mobile.Core.Services.Extensions;
using Galnoro.Mobile.Core.Views;
using Galnoro.Mobile.Core.Views.Shared.NewGroup;
using Xamarin.Forms;

namespace Galnoro.Mobile.Core.ViewModels
{
    /// <summary>
    /// The new group wizard: shows one step view at a time, each initialised with the same
    /// NewGroupModel, and creates the group after the last step.
    /// </summary>
    public class NewGroupViewModel : BaseViewModel
    {
        #region -- Private properties --

        private readonly IGroupService groupService;
        private readonly IDialogService dialogService;
        private readonly INavigationService navigationService;
        /// <summary>
        /// Lives as long as this view model, so choices survive moving back and forth between
        /// steps.
        /// </summary>
        private readonly NewGroupModel group = new NewGroupModel();
        /// <summary>
        /// Index into Steps, not the number shown to the user; for a match group the list has six
        /// entries, not five.
        /// </summary>
        private int currentStep;
        private View currentPage;
        private bool canShowBackButton;
        private string nextButtonText = "Siguiente";
        /// <summary>
        /// Grey marks the current step as incomplete; RefreshNextButtonColor switches it to red
        /// once Validate passes.
        /// </summary>
        private Color nextButtonColor = Color.FromHex("#B4BAC0");
        /// <summary>
        /// There are style properties for steps 2 to 5 only; step 1 is always reached. A step turns
        /// red once the displayed number reaches it.
        /// </summary>
        private string styleStep2 = "buttonstep_white";
        private string styleStep3 = "buttonstep_white";
        private string styleStep4 = "buttonstep_white";
        private string styleStep5 = "buttonstep_white";
        /// <summary>
        /// StepProgressN is the bar after step button N, set to 1 once the displayed number passes
        /// N.
        /// </summary>
        private double stepProgress1;
        private double stepProgress2;
        private double stepProgress3;
        private double stepProgress4;

        #endregion

        #region -- Public properties --

        public NewGroupViewModel(IConnectionService connectionService,
            IGroupService groupService,
            IDialogService dialogService,
            INavigationService navigationService) : base(connectionService)
        {
            this.groupService = groupService;
            this.dialogService = dialogService;
            this.navigationService = navigationService;

            // Each sender type is subscribed separately because MessagingCenter matches on the
            // sender's type; all six route to StepChanged.
            MessagingCenter.Subscribe<SelectGroupTypeViewModel>(this, MessagingConstants.GroupTypeSelectedOnCreation, StepChanged);
            MessagingCenter.Subscribe<SelectLeagueViewModel>(this, MessagingConstants.LeagueSelectedOnCreation, StepChanged);
            MessagingCenter.Subscribe<SelectMatchViewModel>(this, MessagingConstants.MatchSelectedOnCreation, StepChanged);
            MessagingCenter.Subscribe<SetRewardsViewModel>(this, MessagingConstants.RewardSelectedOnCreation, StepChanged);
            MessagingCenter.Subscribe<SetDetailsViewModel>(this, MessagingConstants.SetDetailsOnCreation, StepChanged);
            MessagingCenter.Subscribe<SetUsersViewModel>(this, MessagingConstants.SetUsersOnCreation, StepChanged);
        }

        public View CurrentPage
        {
            get => currentPage;
            set => SetValue(ref currentPage, value);
        }

        public bool CanShowBackButton
        {
            get => canShowBackButton;
            set => SetValue(ref canShowBackButton, value);
        }

        public string NextButtonText
        {
            get => nextButtonText;
            set => SetValue(ref nextButtonText, value);
        }

        public Color NextButtonColor
        {
            get => nextButtonColor;
            set => SetValue(ref nextButtonColor, value);
        }

        public string StyleStep2
        {
            get => styleStep2;
            set => SetValue(ref styleStep2, value);
        }

        public string StyleStep3
        {
            get => styleStep3;
            set => SetValue(ref styleStep3, value);
        }

        public string StyleStep4
        {
            get => styleStep4;
            set => SetValue(ref styleStep4, value);
        }

        public string StyleStep5
        {
            get => styleStep5;
            set => SetValue(ref styleStep5, value);
        }

        public double StepProgress1
        {
            get => stepProgress1;
            set => SetValue(ref stepProgress1, value);
        }

        public double StepProgress2
        {
            get => stepProgress2;
            set => SetValue(ref stepProgress2, value);
        }

        public double StepProgress3
        {
            get => stepProgress3;
            set => SetValue(ref stepProgress3, value);
        }

        public double StepProgress4
        {
            get => stepProgress4;
            set => SetValue(ref stepProgress4, value);
        }

        public ICommand NextCommand => new Command(Next);
        public ICommand BackCommand => new Command(Back);

        #endregion

        #region -- Public methods --

        public override async Task InitializeAsync(object parameter)
        {
            currentStep = 0;
            await ShowStepAsync();
        }

        #endregion

        #region -- Private methods --

        /// <summary>
        /// The step views in order; one-match groups choose their match right after the league.
        /// </summary>
        private IList<Type> Steps
        {
            get
            {
                // Rebuilt on every read, so the list follows the current GroupType. For a Match
                // group the order is type, league, match, rewards, details, users (six entries).
                var steps = new List<Type> { typeof(SelectGroupTypeView), typeof(SelectLeagueView), typeof(SetRewardsView), typeof(SetDetailsView), typeof(SetUsersView) };
                if (group.GroupType == GroupType.Match)
                {
                    steps.Insert(2, typeof(SelectMatchView));
                }
                return steps;
            }
        }

        /// <summary>
        /// Null before the first view is shown or when the binding context doesn't implement the
        /// step interface; callers treat that as incomplete.
        /// </summary>
        private INewGroupStepViewModel CurrentStepViewModel => CurrentPage?.BindingContext as INewGroupStepViewModel;

        /// <summary>
        /// A new view is made each time, so its view model starts again from the model and shows
        /// the earlier choices.
        /// </summary>
        private async Task ShowStepAsync()
        {
            var steps = Steps;
            // The match step shares the league's step button.
            var number = currentStep + 1 - (steps.Count > 5 && currentStep >= 2 ? 1 : 0);

            // Example: number 3 makes StyleStep2 and StyleStep3 red, StyleStep4 and StyleStep5
            // white, and sets StepProgress1 and StepProgress2 to 1.
            StyleStep2 = GetStepStyle(number >= 2);
            StyleStep3 = GetStepStyle(number >= 3);
            StyleStep4 = GetStepStyle(number >= 4);
            StyleStep5 = GetStepStyle(number >= 5);
            StepProgress1 = number > 1 ? 1 : 0;
            StepProgress2 = number > 2 ? 1 : 0;
            StepProgress3 = number > 3 ? 1 : 0;
            StepProgress4 = number > 4 ? 1 : 0;
            CanShowBackButton = currentStep > 0;
            // Only the last index gets the create label, and Next then creates the group instead
            // of advancing.
            NextButtonText = currentStep == steps.Count - 1 ? "Crear grupo" : "Siguiente";

            // Each step view type needs a public parameterless constructor and a BaseViewModel
            // binding context, or the cast below throws.
            var view = (View)Activator.CreateInstance(steps[currentStep]);
            CurrentPage = view;
            try
            {
                // On a GalnoroException any loading dialog is hidden and the error is shown, but
                // the new view stays in place.
                await ((BaseViewModel)view.BindingContext).InitializeAsync(group);
            }
            catch (GalnoroException ex)
            {
                dialogService.HideLoading();
                await dialogService.ShowError(ex);
            }
            // Recolouring after initialisation lets a step that is refilled from the model show as
            // ready at once.
            RefreshNextButtonColor();
        }

        private string GetStepStyle(bool reached) => reached ? "buttonstep_red" : "buttonstep_white";

        /// <summary>
        /// Compared by reference with the shown view's binding context.
        /// </summary>
        private void StepChanged(BaseViewModel stepViewModel)
        {
            // Messages of step views no longer shown are ignored.
            if (stepViewModel == CurrentPage?.BindingContext)
            {
                RefreshNextButtonColor();
            }
        }

        private void RefreshNextButtonColor()
        {
            // Only pass or fail matters here; the error text is dropped.
            var complete = CurrentStepViewModel?.Validate(out _) == true;
            NextButtonColor = complete ? Color.FromHex("#FF1D45") : Color.FromHex("#B4BAC0");
        }

        private async void Next()
        {
            var step = CurrentStepViewModel;
            if (step == null)
            {
                return;
            }

            // An invalid step shows its message and stays put, with nothing copied to the model.
            if (!step.Validate(out string error))
            {
                await dialogService.ShowDialog(error);
                return;
            }

            // Applied before the last-step check, so the final step's choices are in the model
            // before the insert.
            ApplyStep(step);

            // Steps is read after ApplyStep, so a type change made on this step already counts
            // toward the length.
            if (currentStep == Steps.Count - 1)
            {
                await CreateGroupAsync();
                return;
            }

            currentStep++;
            await ShowStepAsync();
        }

        private async void Back()
        {
            // At index 0 there is nothing to go back to, and CanShowBackButton is false there
            // anyway.
            if (currentStep == 0)
            {
                return;
            }

            // What the step holds so far is kept when it is complete.
            var step = CurrentStepViewModel;
            // An incomplete step's input is dropped rather than written to the model.
            if (step != null && step.Validate(out _))
            {
                ApplyStep(step);
            }

            currentStep--;
            await ShowStepAsync();
        }

        /// <summary>
        /// Copies the choices that the type, league and match steps keep to themselves onto the
        /// model; the other steps write to it directly.
        /// </summary>
        private void ApplyStep(INewGroupStepViewModel step)
        {
            switch (step)
            {
                // The when guard means re-picking the same type keeps the later choices. A change
                // to or from Match also changes the step count.
                case SelectGroupTypeViewModel groupType when group.GroupType != groupType.SelectedGroupType:
                    group.GroupType = groupType.SelectedGroupType;
                    ResetLaterChoices();
                    break;
                // Null-propagation makes the first pick always differ, because League starts null.
                // SelectedLeague.Id is read unguarded, and ApplyStep is only called after Validate
                // passes.
                case SelectLeagueViewModel league when group.League?.Id != league.SelectedLeague.Id:
                    group.League = league.SelectedLeague;
                    ResetLaterChoices();
                    break;
                // The match is copied on every pass, with no change check.
                case SelectMatchViewModel match:
                    group.LeagueMatch = match.SelectedMatch;
                    break;
            }
        }

        /// <summary>
        /// The match and the rewards on offer depend on the type and the league.
        /// </summary>
        private void ResetLaterChoices()
        {
            // Both are cleared so a new type or league can't keep a match or points chosen for the
            // old one.
            group.LeagueMatch = null;
            group.Points.Clear();
        }

        private async Task CreateGroupAsync()
        {
            try
            {
                dialogService.ShowLoading();
                await groupService.InsertAsync(group);
                // The group is read back by the model's Id so the detail view gets a full group
                // model.
                var newGroup = await groupService.GetById(group.Id);
                dialogService.HideLoading();
                dialogService.ShowToast("Grupo creado correctamente");
                // The group replaces the wizard, so going back does not create it again.
                await navigationService.NavigateToAsync<GroupDetailView>(newGroup, true);
            }
            catch (GalnoroException ex)
            {
                // On failure the wizard stays on the last step with the model intact, so Next can
                // try again.
                dialogService.HideLoading();
                await dialogService.ShowDialogBadArgument(ex, "No fue posible crear el grupo, intenta de nuevo");
            }
        }

        #endregion
    }
}
