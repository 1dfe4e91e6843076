/*
 * Backs the match-picking step of new-group creation for the league already chosen in the
 * NewGroupModel. InitializeAsync builds a LeagueMatchFilterModel for that league and loads the
 * first page into Matches. Typing through SearchByTextCommand restarts a 300 ms timer, whose
 * Elapsed handler sets the team name, resets to page 0 and reloads on the UI thread. Tapping a row
 * stores it in SelectedMatch, sends a MessagingCenter message and recolors all rows, and Validate
 * requires a selection. Filter, SearchText and SelectedMatch are shared between the command
 * handlers and the timer handler.
 */
using Galnoro.Mobile.Core.Constants;
using Galnoro.Mobile.Core.Models;
using Galnoro.Mobile.Core.Services;
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Timers;
using System.Windows.Input;
using Xamarin.Forms;

namespace Galnoro.Mobile.Core.ViewModels
{
    public class SelectMatchViewModel : BaseViewModel, INewGroupStepViewModel
    {
        private int listHeight;
        private bool hasNextPage;
        private readonly ILeagueService leagueService;
        private readonly IDialogService dialogService;

        /// <summary>
        /// Its Elapsed handler is attached in InitializeAsync. Until then, restarting the timer
        /// runs no search.
        /// </summary>
        public Timer TimerSearch { get; set; } = new Timer(300);
        public ObservableCollection<SingleSelectedMatchViewModel> Matches { get; set; } = new ObservableCollection<SingleSelectedMatchViewModel>();

        public SelectMatchViewModel(ILeagueService leagueService, IDialogService dialogService)
        {
            this.leagueService = leagueService;
            this.dialogService = dialogService;
        }

        public int ListHeight
        {
            get { return listHeight; }
            set
            {
                SetValue(ref listHeight, value);
            }
        }

        public bool HasNextPage
        {
            get { return hasNextPage; }
            set
            {
                SetValue(ref hasNextPage, value);
            }
        }

        public LeagueMatchFilterModel Filter { get; set; }

        public LeagueMatchModel SelectedMatch { get; set; }

        public string SearchText { get; set; }

        public ICommand SelectMatchCommand => new Command<SingleSelectedMatchViewModel>(SelectMatch);

        public ICommand SearchByTextCommand => new Command<string>(SearchByText);

        private async Task LoadMatches()
        {
            // Page 0 means a new query, so old rows are cleared. Any other page appends to the
            // rows already shown.
            if (Filter.Page == 0)
            {
                if (Matches.Count > 0)
                {
                    Matches.Clear();
                }
            }

            dialogService.ShowLoading();
            var result = await leagueService.GetAllMatches(Filter);

            foreach (var match in result.Results)
            {
                // On the first load SelectedMatch is still null, so every row starts unselected.
                var selected = SelectedMatch?.Id == match.Id;

                var singleSelectedMatch = new SingleSelectedMatchViewModel
                {
                    Match = match,
                    Selected = selected,
                    BackColor = GetSelectedBackColor(selected),
                    TextColor = GetSelectedTextColor(selected)
                };

                Matches.Add(singleSelectedMatch);
            }

            HasNextPage = result.Meta.HasNextPage;
            // Height grows by 120 per row, so 10 rows give 1200 and 13 rows give 1560, sized to
            // hold every loaded row.
            ListHeight = Matches.Count * 120;
            dialogService.HideLoading();
        }

        public bool Validate(out string error)
        {
            error = string.Empty;

            if (SelectedMatch == null)
            {
                error = "Debes seleccionar un partido";
                return false;
            }

            return true;
        }

        /// <summary>
        /// SelectedMatch is set before the message and the recoloring, so subscribers and
        /// MarkSelectedMatch read the new match.
        /// </summary>
        private void SelectMatch(SingleSelectedMatchViewModel selectedMatch)
        {
            SelectedMatch = selectedMatch.Match;
            MessagingCenter.Send(this, MessagingConstants.MatchSelectedOnCreation);
            MarkSelectedMatch();
        }

        /// <summary>
        /// Requires SelectedMatch to be non-null, since its Id is read for every row.
        /// </summary>
        private void MarkSelectedMatch()
        {
            // All rows are recolored so only the selected one stays highlighted.
            foreach (var row in Matches)
            {
                row.TextColor = GetSelectedTextColor(row.Match.Id == SelectedMatch.Id);
                row.BackColor = GetSelectedBackColor(row.Match.Id == SelectedMatch.Id);
                // The vs color is the swap of the back color pair: white on the selected row and
                // the accent hex on all others.
                row.VsColor = GetSelectedVsColor(row.Match.Id == SelectedMatch.Id);
            }
        }

        private Color GetSelectedTextColor(bool selected)
        {
            return selected ? Color.White : Color.Black;
        }

        private Color GetSelectedBackColor(bool selected)
        {
            return selected ? Color.FromHex("#ff1d45") : Color.White;
        }

        private Color GetSelectedVsColor(bool selected)
        {
            return selected ? Color.White : Color.FromHex("#ff1d45");
        }

        private void SearchByText(string text)
        {
            SearchText = text;

            // Only text longer than two characters triggers a search. "ab" is stored but ignored,
            // while "abc" restarts the timer. Clearing SelectedMatch makes Validate fail until a
            // row from the new results is picked.
            if (SearchText.Length > 2)
            {
                SelectedMatch = null;
                TimerSearch.Stop();
                // Stopping before starting restarts the countdown, so each qualifying keystroke
                // pushes the search another 300 ms back.
                TimerSearch.Start();
            }
        }

        public override async Task InitializeAsync(object parameter)
        {
            TimerSearch.Elapsed += TimeSearch_Elapsed;
            var group = (NewGroupModel)parameter;
            // group.League must already be set by the league step, because its Id scopes the
            // query. Results come ten per page, with FromStartingDate set to the current UTC time.
            Filter = new LeagueMatchFilterModel
            {
                LeagueId = group.League.Id,
                PageSize = 10,
                FromStartingDate = DateTime.UtcNow
            };

            await LoadMatches();

            // The earlier choice is restored only after loading and then marked, because
            // LoadMatches built the rows while SelectedMatch was null.
            if (group.LeagueMatch != null)
            {
                SelectedMatch = group.LeagueMatch;
                MarkSelectedMatch();
            }
        }

        /// <summary>
        /// Runs on a timer thread, so the search itself is moved to the UI thread; the timer is
        /// stopped first so one pause gives a single search.
        /// </summary>
        private void TimeSearch_Elapsed(object sender, ElapsedEventArgs e)
        {
            TimerSearch.Stop();
            Device.BeginInvokeOnMainThread(async () =>
            {
                // TeamName takes the latest SearchText, read when the timer fires rather than when
                // the keystroke started it.
                Filter.TeamName = SearchText;
                Filter.Page = 0;
                await LoadMatches();
            });
        }
    }
}
