/*
 * Drives the answer screen of a timed trivia. InitializeAsync takes the ActiveTriviaCheckModel
 * passed by navigation, loads the active trivia, starts a one-second countdown and builds one
 * OptionSelectedViewModel per option. Selecting restyles every option; Save, or the countdown
 * reaching zero, calls Answer, whose AlreadySentAnswer flag keeps a second send from starting.
 * After a successful send the correct answer is fetched and the chosen option is colored right or
 * wrong; a timeout with no choice moves straight to step two with a timeout error. Close asks for
 * confirmation unless an answer went out, then pops the modals and broadcasts TriviaCompleted.
 */
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows.Input;
using Galnoro.Mobile.Core.Constants;
using Galnoro.Mobile.Core.Models;
using Galnoro.Mobile.Core.Services;
using Galnoro.Mobile.Core.Services.Extensions;
using Xamarin.Forms;

namespace Galnoro.Mobile.Core.ViewModels
{
    public class AnswerTriviaViewModel : BaseViewModel
    {
        public ObservableCollection<OptionSelectedViewModel> Options { get; set; } = new ObservableCollection<OptionSelectedViewModel>();

        private bool isVisible;

        public bool IsVisible
        {
            get => isVisible;
            set => SetValue(ref isVisible, value);
        }

        private string leftTime;

        public string LeftTime
        {
            get => leftTime;
            set => SetValue(ref leftTime, value);
        }

        private string question;

        public string Question
        {
            get => question;
            set => SetValue(ref question, value);
        }

        /// <summary>
        /// Starts true; LoadCorrectAnswer turns it off and turns IsVisibleToFinish on, swapping the
        /// save controls for the finish controls.
        /// </summary>
        private bool isVisibleToAnswer = true;

        public bool IsVisibleToAnswer
        {
            get => isVisibleToAnswer;
            set => SetValue(ref isVisibleToAnswer, value);
        }

        private bool isVisibleToFinish;

        public bool IsVisibleToFinish
        {
            get => isVisibleToFinish;
            set => SetValue(ref isVisibleToFinish, value);
        }

        private string correctAnswer;

        public string CorrectAnswer
        {
            get => correctAnswer;
            set => SetValue(ref correctAnswer, value);
        }

        private string answerDescription;

        public string AnswerDescription
        {
            get => answerDescription;
            set => SetValue(ref answerDescription, value);
        }

        private bool showTimeoutError;

        public bool ShowTimeoutError
        {
            get => showTimeoutError;
            set => SetValue(ref showTimeoutError, value);
        }


        /// <summary>
        /// IsStep1 starts shown and IsStep2 hidden; only OnFinish flips them.
        /// </summary>
        private bool isStep1 = true;

        public bool IsStep1
        {
            get => isStep1;
            set => SetValue(ref isStep1, value);
        }

        private bool isStep2;

        public bool IsStep2
        {
            get => isStep2;
            set => SetValue(ref isStep2, value);
        }

        /// <summary>
        /// Stays null until the user taps an option, and Answer treats null as a timeout.
        /// </summary>
        public OptionSelectedViewModel SelectedOption { get; set; }
        public ActiveTriviaCheckModel CheckActiveTrivia { get; set; }
        public ActiveTriviaModel ActiveTrivia { get; set; }
        /// <summary>
        /// Set before the first await in Answer, so a call from the timer or from Save during a
        /// send returns without sending; it also ends the countdown and lets Close skip its
        /// confirmation.
        /// </summary>
        public bool AlreadySentAnswer { get; set; }

        public ICommand SelectOptionCommand => new Command<OptionSelectedViewModel>(SelectOption);
        public ICommand CloseCommand => new Command(Close);
        public ICommand OnSaveCommand => new Command(OnSave);
        public ICommand OnFinishCommand => new Command(OnFinish);


        private readonly ITriviaService triviaService;
        private readonly INavigationService navigationService;
        private readonly IDialogService dialogService;

        public AnswerTriviaViewModel(IConnectionService connectionService, ITriviaService triviaService, INavigationService navigationService, IDialogService dialogService) : base(connectionService)
        {
            this.triviaService = triviaService;
            this.navigationService = navigationService;
            this.dialogService = dialogService;
        }

        /// <summary>
        /// The parameter must be an ActiveTriviaCheckModel, or the cast throws; StartTimerTrivia
        /// then reads its TimeToAnswer.
        /// </summary>
        public override async Task InitializeAsync(object parameter)
        {
            CheckActiveTrivia = (ActiveTriviaCheckModel) parameter;
            await LoadTrivia();
        }

        private async Task LoadTrivia()
        {
            ActiveTrivia = await triviaService.GetActiveTrivia();
            // The countdown length comes from CheckActiveTrivia.TimeToAnswer, not from the trivia
            // loaded on the line above.
            StartTimerTrivia();
            Question = ActiveTrivia.Question;
            foreach (var option in ActiveTrivia.Options)
            {
                var optionTrivia = new OptionSelectedViewModel()
                {
                    Option = option
                };
                Options.Add(optionTrivia);
            }
        }

        /// <summary>
        /// Matches by Option.Id, so any other instance of the same option works; choosing B among
        /// A, B and C gives B black text, a light background and the active radio icon, while A and
        /// C get grey text on white.
        /// </summary>
        private void SelectOption(OptionSelectedViewModel selectedOption)
        {
            SelectedOption = selectedOption;
            foreach (var option in Options)
            {
                var selected = option.Option.Id == selectedOption.Option.Id;
                option.TextColor = GetSelectedTextColor(selected);
                option.BackColor = GetSelectedBackColor(selected);
                option.Icon = GetSelectedIcon(selected);
            }
        }

        #region Colors and Icon Get

        private Color GetSelectedTextColor(bool selected) => selected ? Color.Black : Color.FromHex("#656968");
        private Color GetSelectedBackColor(bool selected) => selected ? Color.FromHex("#f3f5fa") : Color.White;
        private string GetSelectedIcon(bool selected) => selected ? "radio_btn_act.png" : "radio_btn.png";

        /// <summary>
        /// Answered text is white in both outcomes; only the background (green or red) and the icon
        /// (check or cross) show the result.
        /// </summary>
        private Color GetAnsweredTextColor(bool correct) => Color.White;
        private Color GetAnsweredBackColor(bool correct) => correct ? Color.FromHex("#4cc508") : Color.FromHex("#ff1d45");
        private string GetAnsweredIcon(bool correct) => correct ? "checkmark_trivia.png" : "cross_trivia.png";

        #endregion

        /// <summary>
        /// Shows TimeToAnswer - 1 right away, then decrements before each display; with 30 it shows
        /// 29, then 28 one second later, and reaches 0 after 29 ticks, hiding the timer and
        /// queueing Answer. Returning false stops the timer at zero, or on the first tick after an
        /// answer was sent.
        /// </summary>
        private void StartTimerTrivia()
        {
            int leftSeconds = CheckActiveTrivia.TimeToAnswer - 1;
            SetLeftTime(leftSeconds);
            Device.StartTimer(TimeSpan.FromSeconds(1), () =>
            {
                SetLeftTime(--leftSeconds);

                IsVisible = leftSeconds > 0;

                if (leftSeconds == 0)
                {
                    // Queues Answer on the main thread, where its property and dialog updates run,
                    // so the tick callback returns without awaiting it.
                    Device.BeginInvokeOnMainThread(async() =>
                    {
                        await Answer();
                    });
                }
                return leftSeconds > 0 && !AlreadySentAnswer;
            });
        }

        /// <summary>
        /// Hours come from TotalHours, so a time over a day keeps growing the first field; for
        /// example, 3725 seconds shows "01:02:05".
        /// </summary>
        private void SetLeftTime(double seconds)
        {
            var leftTimeSpan = TimeSpan.FromSeconds(seconds);
            LeftTime = $"{(int)leftTimeSpan.TotalHours:00}:{leftTimeSpan.Minutes:00}:{leftTimeSpan.Seconds:00}";
        }

        private async void Close(object obj)
        {
            // Short-circuit: once an answer is sent, the confirmation dialog is never shown.
            var close = AlreadySentAnswer || await dialogService.ShowConfirm("¿Seguro deseas cerrar la trivia? Perderas la oportunidad de sumar puntos", "Confirmación");

            if (close)
            {
                await navigationService.RemoveModalsToRootAsync();
                // ValidateActiveTriviaViewModel listens for this message and hides its banner.
                MessagingCenter.Send(this, MessagingConstants.TriviaCompleted);
            }
        }

        private async Task Answer()
        {
            if (!AlreadySentAnswer)
            {
                AlreadySentAnswer = true;
                // With a choice, the answer is posted behind a loading indicator; with none,
                // Answer is handling a timeout.
                if (SelectedOption != null)
                {
                    dialogService.ShowLoading();

                    var answerModel = new AnswerTriviaModel()
                    {
                        SelectedOption = SelectedOption.Option.Id
                    };

                    try
                    {
                        await triviaService.AnswerTrivia(ActiveTrivia.Id, answerModel);
                        // A failure in either the post or this fetch lands in the same catch,
                        // which clears the flag so the user can send again.
                        await LoadCorrectAnswer();
                    }
                    catch (Exception ex)
                    {
                        // A failed send can be tried again.
                        AlreadySentAnswer = false;
                        dialogService.HideLoading();
                        await dialogService.ShowDialogBadArgument(ex, "No fue posible enviar tu respuesta. Intenta de nuevo.");
                        return;
                    }

                    // Reached only on success; the catch hides the indicator itself before its
                    // error dialog and returns early.
                    dialogService.HideLoading();
                }
                else
                {
                    // No request is sent and the flag stays set, so neither the timer nor Save
                    // retries, and the view moves to step two.
                    ShowTimeoutError = true;
                    OnFinish(null);
                }
            }
        }

        /// <summary>
        /// Only the selected option is regraded, by comparing its Id with the answer's Id; the
        /// others keep their selection styling. The answer and finish controls swap in either case.
        /// </summary>
        private async Task LoadCorrectAnswer()
        {
            if (SelectedOption != null)
            {
                var answer = await triviaService.GetCorrectAnswerTrivia();
                SelectedOption.BackColor = GetAnsweredBackColor(SelectedOption.Option.Id == answer.Id);
                SelectedOption.TextColor = GetAnsweredTextColor(SelectedOption.Option.Id == answer.Id);
                SelectedOption.Icon = GetAnsweredIcon(SelectedOption.Option.Id == answer.Id);
                AnswerDescription = answer.Description;
                CorrectAnswer = answer.Text;
            }
            IsVisibleToAnswer = false;
            IsVisibleToFinish = true;
        }

        private async void OnSave(object obj)
        {
            // Blocking an empty Save keeps the button from reaching the timeout branch of Answer.
            if (SelectedOption == null)
            {
                await dialogService.ShowDialog("Selecciona una opción antes de guardar");
                return;
            }
            await Answer();
        }

        /// <summary>
        /// Takes an object so it can serve as a command, and Answer calls it directly with null.
        /// </summary>
        private void OnFinish(object obj)
        {
            IsStep1 = false;
            IsStep2 = true;
        }
    }
}
