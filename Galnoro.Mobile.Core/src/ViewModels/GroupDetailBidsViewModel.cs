/*
 * Drives a group's bids screen: it loads one phase of a league's matches, narrows them by group
 * key or matchday, pairs each match with the current user's bid, and fills three StackLayouts
 * owned by the view with BidView controls. InitializeAsync takes a GroupModel, builds numbered
 * phases, picks the league's current phase, builds the selector bar and then calls LoadMatches,
 * which does the fetching and every rebuild. Selector buttons run GroupChangedCommand, which
 * refilters the cached MatchesPhase without another request. StackGroups, StackMatches and
 * StackTodayMatches are written to directly, so the view must assign them before InitializeAsync
 * runs.
 */
using Galnoro.Mobile.Core.Exceptions;
using Galnoro.Mobile.Core.Infraestructure;
using Galnoro.Mobile.Core.Models;
using Galnoro.Mobile.Core.Services;
using Galnoro.Mobile.Core.Services.Extensions;
using Galnoro.Mobile.Core.Views;
using Galnoro.Mobile.Core.Views.Shared;
using System;
using System.Collections;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace Galnoro.Mobile.Core.ViewModels
{
    public class GroupDetailBidsViewModel : GroupDetailBaseViewModel
    {
        #region Fields
        private readonly IBidService bidService;
        private readonly IWorkContext workContext;
        private readonly ILeagueService leagueService;
        private readonly IDialogService dialogService;
        private readonly INavigationService navigationService;

        private IList<BaseNamedModel> phases;
        private BaseNamedModel selectedPhase;
        private ObservableCollection<BidModel> bids;
        private ObservableCollection<LeagueMatchModel> matches;
        private ObservableCollection<LeagueMatchModel> todayMatches;
        private bool showGroupsBar;
        private string selectedGroup;
        private bool phaseBlockedByCreationDate;
        private bool phaseBlockedNotStarted;
        private bool canShowBids;
        private bool canShowTodaysBids;
        private int todayMatchesCount;
        private bool isShowingTodaysBids;
        private string titleTodayBids;
        private string gruposLabelText;
        #endregion

        #region Constructors
        public GroupDetailBidsViewModel(IConnectionService connectionService, IBidService bidService, IWorkContext workContext, ILeagueService leagueService, IDialogService dialogService, INavigationService navigationService) : base(connectionService)
        {
            this.bidService = bidService;
            this.workContext = workContext;
            this.leagueService = leagueService;
            this.dialogService = dialogService;
            this.navigationService = navigationService;
        }
        #endregion

        #region Properties
        /// <summary>
        /// True only after AddGroupButtons sees phase 1 with a single group key; it switches the
        /// selector bar and GroupChanged from group keys to matchday numbers.
        /// </summary>
        public bool ShouldLoadMatchDay { get; set; }

        public IList<BaseNamedModel> Phases
        {
            get { return phases; }
            set { SetValue(ref phases, value); }
        }

        public BaseNamedModel SelectedPhase
        {
            get { return selectedPhase; }
            set { SetValue(ref selectedPhase, value); }
        }

        public bool ShowGroupsBar
        {
            get { return showGroupsBar; }
            set { SetValue(ref showGroupsBar, value); }
        }

        public ObservableCollection<BidModel> Bids
        {
            get { return bids; }
            set { SetValue(ref bids, value); }
        }

        public ObservableCollection<LeagueMatchModel> Matches
        {
            get { return matches; }
            set { SetValue(ref matches, value); }
        }

        public ObservableCollection<LeagueMatchModel> TodayMatches
        {
            get { return todayMatches; }
            set { SetValue(ref todayMatches, value); }
        }

        public int TodayMatchesCount
        {
            get { return todayMatchesCount; }
            // Setting the count also recomputes CanShowTodaysBids, so any list of zero matches
            // hides that section.
            set { SetValue(ref todayMatchesCount, value); CanShowTodaysBids = todayMatchesCount > 0; }
        }

        public string SelectedGroup
        {
            get { return selectedGroup; }
            set { SetValue(ref selectedGroup, value); }
        }

        public bool PhaseBlockedByCreationDate
        {
            get { return phaseBlockedByCreationDate; }
            set { SetValue(ref phaseBlockedByCreationDate, value); }
        }

        public bool PhaseBlockedNotStarted
        {
            get { return phaseBlockedNotStarted; }
            set { SetValue(ref phaseBlockedNotStarted, value); }
        }

        public bool CanShowBids
        {
            get { return canShowBids; }
            set { SetValue(ref canShowBids, value); }
        }

        public bool CanShowTodaysBids
        {
            get { return canShowTodaysBids; }
            set { SetValue(ref canShowTodaysBids, value); }
        }

        public bool IsShowingTodaysBids
        {
            get { return isShowingTodaysBids; }
            set { SetValue(ref isShowingTodaysBids, value); }
        }

        public string TitleTodayBids
        {
            get { return titleTodayBids; }
            set { SetValue(ref titleTodayBids, value); }
        }

        public string GruposLabelText
        {
            get { return gruposLabelText; }
            set { SetValue(ref gruposLabelText, value); }
        }

        /// <summary>
        /// Holds every match of the selected phase as returned by the service, unfiltered;
        /// GroupChanged and LoadTodayMatches read from it instead of fetching again.
        /// </summary>
        public IList<LeagueMatchModel> MatchesPhase { get; set; }

        /// <summary>
        /// Each read builds a new Command instance; the group buttons bind to this property by
        /// name.
        /// </summary>
        public ICommand GroupChangedCommand => new Command<string>(GroupChanged);
        #endregion

        #region Commands
        public ICommand PhaseChangedCommand => new Command(PhaseChanged);

        public ICommand ShowTodayMatchesCommand => new Command(ShowTodayMatches);

        public ICommand ShowTableCommand => new Command(ShowTable);
        #endregion

        #region Elements
        /// <summary>
        /// Its first child is taken to be the bar's label and the selector buttons follow it;
        /// AddGroupButtons and AddMatchDayToView both count on that layout.
        /// </summary>
        public StackLayout StackGroups { get; set; }

        public StackLayout StackMatches { get; set; }

        public StackLayout StackTodayMatches { get; set; }
        #endregion

        #region Methods
        public override async Task InitializeAsync(object parameter)
        {
            dialogService.ShowLoading();

            Group = (GroupModel)parameter;
            // Phase names are split on semicolons and numbered from 1, so "A;B;C" gives Ids 1, 2
            // and 3.
            Phases = Group.League.PhaseNames.Split(new[] { ';' }).Select((name, index) => new BaseNamedModel() { Id = index + 1, Name = name }).ToList();
            // CurrentPhase is 1-based: a current phase of 2 selects ElementAt(1), the second name.
            // A value outside the list's range throws.
            SelectedPhase = Phases.ElementAt(Group.League.CurrentPhase - 1);

            AddGroupButtons();
            await LoadMatches();

            dialogService.HideLoading();

        }

        private async Task LoadMatches()
        {
            // When offline no request is made: only the connection error is shown, and the lists
            // and views keep their earlier content.
            if (connectionService.IsConnected)
            {
                // Asks for one page of up to 100 matches of the selected phase, ordered by group
                // and including home match data.
                var filter = new LeagueMatchFilterModel()
                {
                    PageSize = 100,
                    OrderByEnum = OrderByLeagueMatch.Group,
                    Phase = (short)SelectedPhase.Id,
                    LeagueId = Group.League.Id,
                    IncludeHomeMatch = true,
                };
                try
                {

                    MatchesPhase = (await leagueService.GetAllMatches(filter)).Results;

                    var matchesFiltered = MatchesPhase;

                    // Only phase 1 of a league that is not Eliminatorias is narrowed to the
                    // selected group; later phases and knockout leagues show the whole phase.
                    if (SelectedPhase != null && SelectedPhase.Id == 1 && !IsTournamentWithoutGroups())
                    {
                        matchesFiltered = MatchesPhase.Where(c => c.Group.Equals(SelectedGroup)).ToList();
                    }

                    Matches = new ObservableCollection<LeagueMatchModel>(matchesFiltered);

                    // Today's matches are drawn from MatchesPhase, so they span every group, not
                    // only the one selected.
                    LoadTodayMatches();

                    // Bids must be loaded before the Add...ToView calls below, because GetBidView
                    // looks up each match's bid in Bids.
                    await LoadBids();

                    // For round-based groups, the phase is blocked when its last match started
                    // before the group itself was created; a phase with no matches yet is not.
                    PhaseBlockedByCreationDate = Group.GroupType == GroupType.Rounds && Matches.LastOrDefault()?.StartingDate < Group.StartingDate;
                    // A later phase counts as not started when its first match has no Team1; with
                    // no matches at all, FirstOrDefault gives null, the comparison null == null is
                    // true, and the phase is blocked as well.
                    PhaseBlockedNotStarted = SelectedPhase.Id > 1 && Matches.FirstOrDefault()?.Team1 == null;
                    CanShowBids = !PhaseBlockedByCreationDate && !PhaseBlockedNotStarted;

                    AddMatchesToView();
                    AddTodaysMatchesToView();
                    AddMatchDayToView();
                }
                catch (GalnoroException ex)
                {
                    // Only GalnoroException and WebException are caught here; any other exception
                    // leaves the method and skips the view rebuild.
                    await dialogService.ShowError(ex, "Error cargando partidos. Intenta de nuevo.");
                }
                catch (WebException ex)
                {
                    await dialogService.ShowError(ex, null);
                }
            }
            else
            {
                await dialogService.ShowConnectionError();
            }
        }

        private void AddMatchDayToView()
        {
            if (ShouldLoadMatchDay && matches.Any())
            {
                // The matchday bar gets one button per number from the lowest to the highest
                // matchday. For example, matchdays 3 to 5 give the buttons 3, 4 and 5, and 3 is
                // preselected. The buttons of an earlier load go first; the label stays.
                while (StackGroups.Children.Count > 1)
                {
                    StackGroups.Children.RemoveAt(1);
                }

                // The range comes from the matches shown at this point, which in matchday mode are
                // those of the single group key.
                byte start = matches.Min(c => c.Matchday);
                byte end = matches.Max(c => c.Matchday);

                for (byte i = start; i < end + 1; i++)
                {
                    string key = i.ToString();

                    if (i == start)
                    {
                        // SelectedGroup now holds a matchday number, which GroupChanged parses as
                        // a byte while ShouldLoadMatchDay is true.
                        SelectedGroup = key;
                    }

                    StackGroups.Children.Add(CreateGroupButton(key, i == start));
                }

                GruposLabelText = "Fecha";
            }
        }

        private bool IsTournamentWithoutGroups()
        {
            return Group.League != null && Group.League.TournamentType == TournamentType.Eliminatorias;
        }

        private void LoadTodayMatches()
        {
            // The window runs twelve hours either side of now in UTC: at 15:00 UTC it covers
            // matches starting after 03:00 that day and before 03:00 the next.
            var todayMatches = MatchesPhase.Where(c => c.StartingDate > DateTime.UtcNow.AddHours(-12) && c.StartingDate < DateTime.UtcNow.AddHours(12));

            TitleTodayBids = "Hoy se juega";

            if (!todayMatches.Any())
            {
                TitleTodayBids = "Próximos partidos";

                // With nothing inside the window, the first three future matches are taken in the
                // order the service returned them, which was requested by group rather than by
                // date.
                todayMatches = MatchesPhase.Where(c => c.StartingDate > DateTime.UtcNow).Take(3);
            }
            else
            {
                // The today section opens on its own only while the league's current phase is 1;
                // otherwise IsShowingTodaysBids keeps its earlier value.
                IsShowingTodaysBids = Group.League.CurrentPhase == 1;
            }

            TodayMatches = new ObservableCollection<LeagueMatchModel>(todayMatches);
            TodayMatchesCount = TodayMatches.Count;
        }

        private void AddTodaysMatchesToView()
        {
            // The layout is cleared first, so every call rebuilds the section from scratch and
            // nothing is added twice.
            StackTodayMatches.Children.Clear();

            foreach (var match in TodayMatches)
            {
                StackTodayMatches.Children.Add(GetBidView(match));
            }
        }

        private async Task LoadBids()
        {
            // When offline, Bids keeps its earlier value; GetBidView needs it to be non-null.
            if (connectionService.IsConnected)
            {
                var response = await bidService.GetBidsByUserAndGroup(workContext.CurrentUser.Id, Group.Id);
                Bids = new ObservableCollection<BidModel>(response.Results);
            }
        }

        private void GroupChanged(string group)
        {
            SelectedGroup = group;
            // The existing collection is cleared and refilled rather than replaced, so anything
            // observing Matches sees the changes in place.
            Matches.Clear();

            IEnumerable<LeagueMatchModel> matchesFilter = null;

            if (ShouldLoadMatchDay)
            {
                // In matchday mode the key is a button text that AddMatchDayToView made from a
                // byte, so it parses back to that same matchday.
                byte matchDay = byte.Parse(group);
                matchesFilter = MatchesPhase.Where(c => c.Matchday.Equals(matchDay));
            }
            else
            {
                matchesFilter = MatchesPhase.Where(c => c.Group.Equals(SelectedGroup));
            }

            foreach (var match in matchesFilter)
            {
                Matches.Add(match);
            }

            AddMatchesToView();
        }

        private void AddMatchesToView()
        {
            StackMatches.Children.Clear();

            foreach (var match in Matches)
            {
                StackMatches.Children.Add(GetBidView(match));
            }
        }

        private async void ShowTable(object obj)
        {
            // The positions table is opened for whichever group key or matchday is currently
            // selected, along with the group, user and league.
            var filter = new ForecastFilterModel
            {
                GroupId = Group.Id,
                Group = SelectedGroup,
                UserId = workContext.CurrentUser.Id,
                LeagueId = Group.League.Id
            };

            await navigationService.NavigateToModalAsync<PositionsTableView>(filter);
        }

        private void AddGroupButtons()
        {
            // Keys are split on semicolons like the phase names; one key with no separator gives a
            // single-element array.
            string[] keys = Group.League.GroupKeys.Split(new[] { ';' });

            if (SelectedPhase.Id == 1)
            {
                // Buttons are added only when their number differs from the children after the
                // label and there is more than one key. Example: with four keys and only the label
                // present, 4 != 0, so four buttons are added; on a later return to phase 1 the bar
                // holds five children, 4 == 4, and the existing buttons and SelectedGroup are
                // kept.
                if (keys.Length != StackGroups.Children.Count - 1 && keys.Length > 1)
                {
                    for (int i = 0; i < keys.Length; i++)
                    {
                        string key = keys[i];

                        if (i == 0)
                        {
                            SelectedGroup = key;
                        }

                        StackGroups.Children.Add(CreateGroupButton(key, i == 0));
                    }

                    GruposLabelText = "Grupo";
                }
                else if (SelectedPhase.Id == 1 && keys.Length == 1)
                {
                    // With one group key, the bar shows matchdays instead. Those buttons are added
                    // by AddMatchDayToView once the matches are known; the matches are still those
                    // of that one key.
                    SelectedGroup = keys[0];
                    ShouldLoadMatchDay = true;
                }

                // The bar is shown for phase 1 even when no buttons were added.
                ShowGroupsBar = true;
            }
            else
            {
                // Other phases only hide the bar; its buttons stay in StackGroups and are reused
                // if phase 1 is chosen again.
                ShowGroupsBar = false;
                ShouldLoadMatchDay = false;
            }
        }

        private Button CreateGroupButton(string groupKey, bool selected)
        {
            var button = new Button()
            {
                Text = groupKey,
            };

            // If the resource is missing or is not a Style, the cast gives null and the button
            // keeps default styling.
            button.Style = Application.Current.Resources["singlegroup_noselected_label"] as Style;
            button.HorizontalOptions = LayoutOptions.StartAndExpand;
            button.WidthRequest = 40;
            button.HeightRequest = 40;
            button.CornerRadius = 0;
            button.BackgroundColor = Color.FromHex(selected ? "#f3f5fa" : "#ffffff");
            // The command is bound by path against the button's inherited BindingContext, and the
            // key it receives is the button's own text.
            button.SetBinding(Button.CommandProperty, "GroupChangedCommand");
            button.CommandParameter = groupKey;

            button.Clicked += (sender, e) =>
            {
                // Every child of the bar, the label included, is reset to white before the tapped
                // button gets the highlight color, so only one button stays highlighted.
                foreach (var child in StackGroups.Children)
                {
                    child.BackgroundColor = Color.FromHex("#ffffff");
                }

                (sender as Button).BackgroundColor = Color.FromHex("#f3f5fa");
            };

            return button;
        }

        private async void PhaseChanged(object obj)
        {
            // Uses SelectedPhase as it stands when the command runs: the bar is rebuilt first so
            // that SelectedGroup and ShouldLoadMatchDay are right before LoadMatches filters.
            AddGroupButtons();

            await LoadMatches();
        }

        private void ShowTodayMatches(object obj)
        {
            // Only flips the flag; TodayMatches and its views are not rebuilt here.
            IsShowingTodaysBids = !IsShowingTodaysBids;
        }

        private BidView GetBidView(LeagueMatchModel match)
        {
            return new BidView
            {
                Bid = Bids.FirstOrDefault(c => c.LeagueMatch.Id == match.Id) ?? GetDefaultBid(match),
                Group = Group,
                Match = match
            };
        }

        private BidModel GetDefaultBid(LeagueMatchModel match)
        {
            // Builds an unsaved bid for the current user that copies the match's teams and the
            // group; nothing here stores it or sends it to a service.
            return new BidModel()
            {
                LeagueMatch = match,
                User = workContext.CurrentUser,
                Team1 = match.Team1,
                Team2 = match.Team2,
                Group = Group
            };
        }
        #endregion
    }
}
