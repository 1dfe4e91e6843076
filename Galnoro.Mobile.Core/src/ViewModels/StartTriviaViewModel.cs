/*
 * Shows the intro screen for an active trivia, with a countdown to its closing date.
 * InitializeAsync stores the ActiveTriviaCheckModel from navigation and starts the timer. Start
 * opens AnswerTriviaView as a modal and passes it the same model, and Close pops every modal back
 * to the root.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Galnoro.Mobile.Core.Constants;
using Galnoro.Mobile.Core.Models;
using Galnoro.Mobile.Core.Services;
using Galnoro.Mobile.Core.Views.Shared.Trivias;
using Xamarin.Forms;
using static Xamarin.Forms.Device;

namespace Galnoro.Mobile.Core.ViewModels
{
    public class StartTriviaViewModel : BaseViewModel
    {
        public ActiveTriviaCheckModel CheckActiveTrivia { get; set; }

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

        public ICommand StartCommand => new Command<string>(OnStart);
        public ICommand CloseCommand => new Command(Close);

        private readonly INavigationService navigationService;
        public StartTriviaViewModel(IConnectionService connectionService,
            INavigationService navigationService) : base(connectionService)
        {
            this.navigationService = navigationService;
        }

        private void OnStart(string obj)
        {
            navigationService.NavigateToModalAsync<AnswerTriviaView>(CheckActiveTrivia);
        }

        public override Task InitializeAsync(object parameter)
        {
            CheckActiveTrivia = (ActiveTriviaCheckModel) parameter;
            StartTimerTrivia();
            // The timer is already running when the base initialization runs.
            return base.InitializeAsync(parameter);
        }

        /// <summary>
        /// Seconds left are ClosingDate minus the current UTC time, so ClosingDate is read as UTC,
        /// and fractions are kept; 90.6 first shows "00:01:30", then 89.6 shows "00:01:29".
        /// IsVisible first changes on the first tick, one second later, and the timer stops once
        /// the count reaches zero or less.
        /// </summary>
        private void StartTimerTrivia()
        {
            double leftSeconds = (CheckActiveTrivia.ClosingDate - DateTime.UtcNow).TotalSeconds;
            SetLeftTime(leftSeconds);
            Device.StartTimer(TimeSpan.FromSeconds(1), () =>
            {
                SetLeftTime(--leftSeconds);

                IsVisible = leftSeconds > 0;

                return leftSeconds > 0;
            });
        }

        private async void Close(object obj)
        {
            await navigationService.RemoveModalsToRootAsync();
        }

        private void SetLeftTime(double seconds)
        {
            var leftTimeSpan = TimeSpan.FromSeconds(seconds);
            LeftTime = $"{(int)leftTimeSpan.TotalHours:00}:{leftTimeSpan.Minutes:00}:{leftTimeSpan.Seconds:00}";
        }
    }
}
