/*
 * Holds one match of the bids tab together with the user's score for it, and saves that score as
 * the user types. The view sets Match, Bid and Group in any order; each setter calls LoadState,
 * which does nothing until all three are present. Once they are, LoadState works out whether the
 * match has started, whether editing is still allowed and what to show. The goal entries raise the
 * change commands, which record the new value and chain a SaveBid onto the previous save. Saves
 * therefore reach the server in order, and a posted bid's id is reused for later patches.
 */
using Galnoro.Mobile.Core.Constants;
using Galnoro.Mobile.Core.Models;
using Galnoro.Mobile.Core.Services;
using Galnoro.Mobile.Core.Services.Extensions;
using Galnoro.Mobile.Core.Views.Shared;
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace Galnoro.Mobile.Core.ViewModels
{
    /// <summary>
    /// One match of the bids tab with the user's score for it, saved once both goals are set.
    /// </summary>
    public class BidViewModel : BaseViewModel
    {
        #region Fields
        private readonly IBidService bidService;
        private readonly IDialogService dialogService;
        private readonly IAnalyticsService analyticsService;
        private readonly INavigationService navigationService;

        private LeagueMatchModel match;
        private BidModel bid;
        private GroupModel group;
        private bool matchAlreadyStarted;
        private bool enabledForEditing;
        private bool canShowScoreEntry;
        private bool canShowCompareButton;
        private string team1GoalsStarted;
        private string team2GoalsStarted;
        /// <summary>
        /// The goals last typed. The entries' two-way binding may have written them into the bid
        /// already, so a change is told apart from these.
        /// </summary>
        private short? team1Goals;
        private short? team2Goals;
        /// <summary>
        /// Saves run one after another, so a quick second edit patches the bid the first posted.
        /// </summary>
        private Task saving = Task.CompletedTask;
        #endregion

        #region Constructors
        public BidViewModel(IConnectionService connectionService, IBidService bidService, IDialogService dialogService, IAnalyticsService analyticsService, INavigationService navigationService) : base(connectionService)
        {
            this.bidService = bidService;
            this.dialogService = dialogService;
            this.analyticsService = analyticsService;
            this.navigationService = navigationService;
        }
        #endregion

        #region Properties
        public LeagueMatchModel Match
        {
            get => match;
            set
            {
                SetValue(ref match, value);
                LoadState();
            }
        }

        public BidModel Bid
        {
            get => bid;
            set
            {
                // The typed-goal baselines are reset to the new bid's goals first, so the next
                // entry change is compared with what the bid already holds.
                team1Goals = value?.Team1Goals;
                team2Goals = value?.Team2Goals;
                SetValue(ref bid, value);
                LoadState();
            }
        }

        public GroupModel Group
        {
            get => group;
            set
            {
                SetValue(ref group, value);
                LoadState();
            }
        }

        public bool MatchAlreadyStarted
        {
            get => matchAlreadyStarted;
            set => SetValue(ref matchAlreadyStarted, value);
        }

        public bool EnabledForEditing
        {
            get => enabledForEditing;
            set => SetValue(ref enabledForEditing, value);
        }

        public bool CanShowScoreEntry
        {
            get => canShowScoreEntry;
            set => SetValue(ref canShowScoreEntry, value);
        }

        public bool CanShowCompareButton
        {
            get => canShowCompareButton;
            set => SetValue(ref canShowCompareButton, value);
        }

        public string Team1GoalsStarted
        {
            get => team1GoalsStarted;
            set => SetValue(ref team1GoalsStarted, value);
        }

        public string Team2GoalsStarted
        {
            get => team2GoalsStarted;
            set => SetValue(ref team2GoalsStarted, value);
        }
        #endregion

        #region Commands
        public ICommand Team1GoalsChangedCommand => new Command<string>(Team1GoalsChanged);

        public ICommand Team2GoalsChangedCommand => new Command<string>(Team2GoalsChanged);

        public ICommand CompareBidCommand => new Command(CompareBid);
        #endregion

        #region Methods
        /// <summary>
        /// Runs once the view has set the match, the bid and the group.
        /// </summary>
        private void LoadState()
        {
            // The setters run in any order; state is only computed once all three are set, and it
            // is recomputed on each later set.
            if (Match == null || Bid == null || Group == null)
            {
                return;
            }

            MatchAlreadyStarted = Match.StartingDate < DateTime.UtcNow;
            // Editing closes MinutesBeforeSavingBid before kick-off: a match at 20:00 UTC with 15
            // minutes allows edits until 19:45 UTC.
            EnabledForEditing = !MatchAlreadyStarted && DateTime.UtcNow < Match.StartingDate.AddMinutes(-Group.MinutesBeforeSavingBid);
            // A match of a later phase has no teams until the phase is set.
            CanShowScoreEntry = !MatchAlreadyStarted && Match.Team1 != null && Match.Team2 != null;
            // Other members' scores can be compared after kick-off, or earlier if the group shows
            // bids before starting.
            CanShowCompareButton = MatchAlreadyStarted || Group.ShowBidsBeforeStarting;
            // An unset goal shows as "-".
            Team1GoalsStarted = Bid.Team1Goals?.ToString() ?? "-";
            Team2GoalsStarted = Bid.Team2Goals?.ToString() ?? "-";
        }

        private void Team1GoalsChanged(string text)
        {
            var goals = ParseGoals(text);

            // Text that gives the same value again, such as the binding echoing it back, does not
            // trigger another save.
            if (goals != team1Goals)
            {
                // Stores the value in both the bid and the baseline before the save reads the bid.
                Bid.Team1Goals = team1Goals = goals;
                // The new save waits for the current chain, so a post finishes and sets Bid.Id
                // before the next save decides between posting and patching.
                saving = SaveBid(saving);
            }
        }

        private void Team2GoalsChanged(string text)
        {
            var goals = ParseGoals(text);

            if (goals != team2Goals)
            {
                Bid.Team2Goals = team2Goals = goals;
                saving = SaveBid(saving);
            }
        }

        /// <summary>
        /// Empty, non-numeric or out-of-range text gives null, which clears that goal: "3" gives 3,
        /// "x" gives null.
        /// </summary>
        private short? ParseGoals(string text) => short.TryParse(text, out short goals) ? goals : (short?)null;

        private async Task SaveBid(Task previous)
        {
            await previous;

            // Nothing is sent until both goals are set; clearing one leaves the server copy as it
            // was.
            if (!Bid.Team1Goals.HasValue || !Bid.Team2Goals.HasValue)
            {
                return;
            }

            if (!connectionService.IsConnected)
            {
                await dialogService.ShowConnectionError();
                return;
            }

            try
            {
                // An id means the bid is on the server already; a new one keeps the id it gets.
                if (Bid.Id > 0)
                {
                    await bidService.PatchAsync(Bid.Id, Bid.Team1Goals.Value, Bid.Team2Goals.Value, null);
                }
                else
                {
                    // Keeping the returned id makes the next save a patch.
                    Bid.Id = await bidService.PostAsync(Bid);
                }

                analyticsService.Track(AnalyticsConstants.BidSaved);
                dialogService.ShowToast("Marcador guardado");
            }
            catch (Exception ex)
            {
                // A refused request shows the server's reason instead of this text.
                await dialogService.ShowDialogBadArgument(ex, "No fue posible guardar tu marcador. Intenta de nuevo.");
            }
        }

        private async void CompareBid()
        {
            // The bid is the navigation parameter, carrying the group and match that the compare
            // page loads from.
            await navigationService.NavigateToModalAsync<CompareBidView>(Bid);
        }
        #endregion
    }
}
