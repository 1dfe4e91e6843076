/*
 * Decides whether to show a banner for the active trivia. It caches the server check and the time
 * of that check in settings, so loads within ten minutes read the stored model instead of calling
 * the service. The banner shows only while the trivia is not yet seen, and it counts down to
 * ClosingDate. It hides when time runs out, or when AnswerTriviaViewModel broadcasts
 * TriviaCompleted, which sets ForceClose and removes the cached model. Start opens StartTriviaView
 * with the same model.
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
    public class ValidateActiveTriviaViewModel : BaseViewModel
    {
        public ActiveTriviaCheckModel CheckActiveTrivia { get; set; }
        public ICommand StartCommand => new Command<string>(OnStart);

        private bool isVisible;

        public bool IsVisible
        {
            get => isVisible;
            set => SetValue(ref isVisible, value);
        }

        private bool forceClose;

        public bool ForceClose
        {
            get => forceClose;
            set => SetValue(ref forceClose, value);
        }

        private string leftTime;

        public string LeftTime
        {
            get => leftTime;
            set => SetValue(ref leftTime, value);
        }

        /// <summary>
        /// Lifetime of the cached check, in seconds.
        /// </summary>
        private readonly int secondsToValidate = 600; // 10 min
        private readonly string lastTriviaCheckedCacheKey = "core.trivia.lasttriviachecked";
        private readonly string checkTriviaModelCacheKey = "core.trivia.checkactivetrivia";

        private readonly ITriviaService triviaService;
        private readonly ISettingsService settingsService;
        private readonly INavigationService navigationService;

        public ValidateActiveTriviaViewModel(IConnectionService connectionService,
            ITriviaService triviaService,
            ISettingsService settingsService,
            INavigationService navigationService) : base(connectionService)
        {
            this.triviaService = triviaService;
            this.settingsService = settingsService;
            this.navigationService = navigationService;
        }

        public override async Task InitializeAsync(object parameter)
        {
            await LoadTrivia();
            // Unsubscribing first keeps one handler when InitializeAsync runs again, instead of
            // adding one per call.
            MessagingCenter.Unsubscribe<AnswerTriviaViewModel>(this, MessagingConstants.TriviaCompleted);
            MessagingCenter.Subscribe<AnswerTriviaViewModel>(this, MessagingConstants.TriviaCompleted, HideTrivia);
        }

        /// <summary>
        /// Removes the cached model but keeps the check time, so a load within the ten-minute
        /// window still skips the service.
        /// </summary>
        private void HideTrivia(AnswerTriviaViewModel obj)
        {
            IsVisible = false;
            ForceClose = true;
            settingsService.RemoveItem(checkTriviaModelCacheKey);
        }

        private async Task LoadTrivia()
        {
            var lastChecked = settingsService.GetDateTime(lastTriviaCheckedCacheKey);
            // Calls the service when there was no earlier check or the last one is over ten
            // minutes old; for example, after a check at 12:00, a load at 12:09 uses the cache and
            // one at 12:11 calls the service.
            if (lastChecked == null || lastChecked.Value.AddSeconds(secondsToValidate) < DateTime.UtcNow)
            {
                CheckActiveTrivia = await triviaService.CheckActiveTrivia();
                // The model and its check time are stored together, and the cache branch below
                // relies on both.
                settingsService.AddJsonItem(checkTriviaModelCacheKey, CheckActiveTrivia);
                settingsService.AddDateTime(lastTriviaCheckedCacheKey, DateTime.UtcNow);
            }
            else if (lastChecked != null || lastChecked.Value.AddSeconds(secondsToValidate) > DateTime.UtcNow)
            {
                CheckActiveTrivia = settingsService.GetItem<ActiveTriviaCheckModel>(checkTriviaModelCacheKey);
            }

            if (CheckActiveTrivia != null)
            {
                // A trivia already seen keeps the banner hidden and starts no timer.
                IsVisible = !CheckActiveTrivia.AlreadySeen;
                if (IsVisible)
                {
                    // A banner closed for an earlier trivia may show again.
                    ForceClose = false;
                    StartTimerTrivia();
                }
            }
        }
		
        private void OnStart(string obj)
        {
            navigationService.NavigateToModalAsync<StartTriviaView>(CheckActiveTrivia);
        }

        private void StartTimerTrivia()
        {
            double leftSeconds = (CheckActiveTrivia.ClosingDate - DateTime.UtcNow).TotalSeconds;
            SetLeftTime(leftSeconds);
            Device.StartTimer(TimeSpan.FromSeconds(1), () =>
            {
                SetLeftTime(--leftSeconds);

                // Besides running out, the countdown ends when ForceClose is set, for example by
                // HideTrivia, because the returned false stops the timer on the next tick.
                IsVisible = !ForceClose && leftSeconds > 0;

                return IsVisible;
            });
        }

        /// <summary>
        /// Same format as the other trivia screens: 3725 seconds shows "01:02:05".
        /// </summary>
        private void SetLeftTime(double seconds)
        {
            var leftTimeSpan = TimeSpan.FromSeconds(seconds);
            LeftTime = $"{(int)leftTimeSpan.TotalHours:00}:{leftTimeSpan.Minutes:00}:{leftTimeSpan.Seconds:00}";
        }
    }
}
