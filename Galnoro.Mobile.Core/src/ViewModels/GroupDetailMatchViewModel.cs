/*
 * Drives the screen for one match inside a betting group: it loads the match, the current user's
 * bid for it and a page of the group's users ranked by points, and lets the user enter a score.
 * The match must load before the bid, because a missing bid is built from the match's teams.
 * Team1Goals and Team2Goals are bound to the score fields, and each change calls TeamGoalsUpdated.
 * Once the bid is loaded and both scores are set and differ from the stored ones, it writes them
 * into Bid, saves through SaveBid and reloads the ranking. SaveBid patches an existing bid or
 * posts a new one, holding IsBusy while the request runs.
 */
using Galnoro.Mobile.Core.Constants;
using Galnoro.Mobile.Core.Exceptions;
using Galnoro.Mobile.Core.Infraestructure;
using Galnoro.Mobile.Core.Models;
using Galnoro.Mobile.Core.Services;
using Galnoro.Mobile.Core.Services.Extensions;
using Galnoro.Mobile.Core.Views.Shared;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;
using Constants = Galnoro.Mobile.Core.Constants;

namespace Galnoro.Mobile.Core.ViewModels
{
    public class GroupDetailMatchViewModel : BaseViewModel
    {
        #region Attributes

        private readonly ILeagueService leagueService;
        private readonly IBidService bidService;
        private readonly IWorkContext workContext;
        private readonly IDialogService dialogService;
        private readonly IGroupService groupService;
        private readonly INavigationService navigationService;
        /// <summary>
        /// Stays false until LoadBid has copied the stored scores into Team1Goals and Team2Goals,
        /// so those copies are not taken as user edits and saved; only LoadBid sets it.
        /// </summary>
        private bool bidLoaded = false;
        private LeagueMatchModel leagueMatch;
        private BidModel bid;
        private bool matchAlreadyStarted;
        private bool enabledForEditing;
        private bool hasNextPage;

        ///Backing Fields
        private int listHeight;
        /// <summary>
        /// InitializeAsync replaces both -1 starting values with null before anything loads.
        /// </summary>
        private short? team1Goals = -1;
        private short? team2Goals = -1;

        #endregion Attributes


        #region Properties

        public ObservableCollection<GroupUserModel> Users { get; set; } = new ObservableCollection<GroupUserModel>();

        #endregion Properties

        #region Constructors
        
        public GroupDetailMatchViewModel(IConnectionService connectionService, ILeagueService leagueService, IBidService bidService, IWorkContext workContext,
            IDialogService dialogService, IGroupService groupService, INavigationService navigationService)
            : base(connectionService)
        {
            this.leagueService = leagueService;
            this.bidService = bidService;
            this.workContext = workContext;
            this.dialogService = dialogService;
            this.groupService = groupService;
            this.navigationService = navigationService;
        }

        #endregion Constructors

        #region Property Getters/Setters

        public GroupModel Group { get; set; }
        public LeagueMatchModel LeagueMatch
        {
            get => leagueMatch;
            set => this.SetValue(ref leagueMatch, value, nameof(LeagueMatch));
        }
        public BidModel Bid
        {
            get => bid;
            set => this.SetValue(ref bid, value, nameof(Bid));
        }

        public bool MatchAlreadyStarted
        {
            get => matchAlreadyStarted;
            set => this.SetValue(ref matchAlreadyStarted, value, nameof(MatchAlreadyStarted));
        }
        public bool EnabledForEditing
        {
            get => enabledForEditing;
            set => this.SetValue(ref enabledForEditing, value, nameof(EnabledForEditing));
        }
        public bool HasNextPage
        {
            get => hasNextPage;
            set => this.SetValue(ref hasNextPage, value, nameof(HasNextPage));
        }


        public int ListHeight
        {
            get => listHeight;
            set => this.SetValue(ref listHeight, value, nameof(ListHeight));
        }
        public short? Team1Goals
        {
            get => team1Goals;
            set
            {
                // Passing TeamGoalsUpdated as triggerEvent routes every score edit to the save
                // logic below.
                this.SetValue(ref team1Goals, value, nameof(Team1Goals), triggerEvent: TeamGoalsUpdated);
            }
        }
        public short? Team2Goals
        {
            get => team2Goals;
            set
            {
                this.SetValue(ref team2Goals, value, nameof(Team2Goals), triggerEvent: TeamGoalsUpdated);
            }
        }

        public ICommand NextPageCommand { get => new Command(NextPage); }

        public ICommand ShowDetailCommand => new Command<GroupUserModel>(ShowDetail);

        public GroupUserFilterModel FilterUsers { get; set; }

        #endregion Property Getters/Setters

        /// <summary>
        /// Expects a GroupModel whose LeagueMatch is set; any other parameter leaves Group null,
        /// and the first load then throws an exception that is neither of the two caught below, so
        /// it propagates.
        /// </summary>
        public override async Task InitializeAsync(object parameter)
        {
            // Clearing the scores first means a callback fired here finds no values and saves
            // nothing, even when bidLoaded is still true from an earlier load.
            Team1Goals = Team2Goals = null;

            Group = parameter as GroupModel;

            // Starts at page 0 with ten users per page, ordered by points; NextPage increments
            // Page on this same object.
            FilterUsers = new GroupUserFilterModel
            {
                Page = 0,
                PageSize = 10,
                OrderByEnum = OrderByGroupUser.Points
            };

            try
            {
                // LoadBid reads LeagueMatch.Team1 and Team2 when it has to build a new bid, so
                // this order must be kept.
                await LoadLeagueMatch();
                await LoadBid();
                await LoadUsers();

                // StartingDate is compared with UtcNow, so it must be stored in UTC; once the
                // start has passed, EnabledForEditing is false.
                MatchAlreadyStarted = LeagueMatch.StartingDate < DateTime.UtcNow;
                EnabledForEditing = !MatchAlreadyStarted;
            }
            catch (GalnoroException p)
            {
                await dialogService.ShowError(p, "Error cargando partido. Intenta de nuevo.");
            }
            catch (WebException w)
            {
                await dialogService.ShowError(w);
            }
        }

        private async Task LoadLeagueMatch() => LeagueMatch = await leagueService.GetMatchById(Group.LeagueMatch.Id);

        private async Task LoadUsers()
        {
            var pageResult = await groupService.GetUsersByGroup(Group.Id, FilterUsers);

            // Each load replaces the list, so paging shows one page at a time rather than
            // appending.
            Users.Clear();

            foreach (var result in pageResult.Results)
            {
                Users.Add(result);
            }

            HasNextPage = pageResult.Meta.HasNextPage;

            //The 45 number is the more or less the height of the list item.
            //We are putting only the height of 10 items because that is the maximum shown.
            //Is not exact but for now is works.
            ListHeight = Users.Count * 45;
        }

        private async Task LoadBid()
        {
            // Asks for at most one bid of the current user in this group; only the first result is
            // used.
            var bidsResult = await bidService.GetAll(new BidFilterModel { GroupId = Group.Id, UserId = workContext.CurrentUser.Id, PageSize = 1 });
            var firstBid = bidsResult.Results.FirstOrDefault();

            //If there's no bid yet (hey, watchout for rewarding the tontos), create one.
            if (firstBid == null)
            {
                // The new bid gets no Id here; SaveBid posts it when Id is not above zero and then
                // keeps the Id the server returns.
                firstBid = new BidModel();

                firstBid.Team1 = LeagueMatch.Team1;
                firstBid.Team2 = LeagueMatch.Team2;
                firstBid.Group = Group;
                firstBid.LeagueMatch = LeagueMatch;
            }

            Bid = firstBid;
            // These assignments fire TeamGoalsUpdated, but bidLoaded is still false, so they cause
            // no save; for a new bid they copy whatever BidModel holds by default.
            Team1Goals = Bid.Team1Goals;
            Team2Goals = Bid.Team2Goals;

            bidLoaded = true;
        }

        /// <summary>
        /// async void because it runs as a property-change callback; exceptions from SaveBid other
        /// than GalnoroException, or from LoadUsers, are not caught here.
        /// </summary>
        private async void TeamGoalsUpdated(string prop)
        {
            if (bidLoaded)
            {
                // Nothing is saved until both scores are entered; clearing one score leaves the
                // stored bid unchanged. The scores LoadBid copied equal the bid's and are no edit.
                if (Team1Goals.HasValue && Team2Goals.HasValue && (Team1Goals != Bid.Team1Goals || Team2Goals != Bid.Team2Goals))
                {
                    // Example: with a stored bid of 2-1, changing Team1Goals to 3 while Team2Goals
                    // stays 1 passes the check because 3 differs from 2, so Bid becomes 3-1 before
                    // saving.
                    Bid.Team1Goals = Team1Goals.Value;
                    Bid.Team2Goals = Team2Goals.Value;

                    // SaveBid returns without a request when offline or already busy; LoadUsers
                    // runs afterwards either way to refresh the ranking.
                    await SaveBid();
                    await LoadUsers();
                }
            }
        }

        private async void NextPage(object obj)
        {
            // Advances the shared filter before loading; the page number goes back to 0 only when
            // InitializeAsync builds a new filter.
            FilterUsers.Page++;

            await LoadUsers();
        }

        private async void ShowDetail(GroupUserModel groupUser)
        {
            await navigationService.NavigateToModalAsync<PointsDetailsView>((Group, groupUser));
        }

        /// <summary>
        /// Sends only when both scores are set, the device is connected and no save is running;
        /// otherwise it returns silently. IsBusy is raised for the request and cleared on success
        /// and in both failure branches, and each branch hides the loading indicator before showing
        /// a message.
        /// </summary>
        private async Task SaveBid()
        {
            if (Bid.Team1Goals.HasValue
                && Bid.Team2Goals.HasValue
                && connectionService.IsConnected && !IsBusy)
            {
                IsBusy = true;
                dialogService.ShowLoading();

                try
                {
                    // An Id above zero means the bid already exists, so only its scores are
                    // patched; otherwise the post returns the new Id, and the next edit patches
                    // instead of posting again.
                    if (Bid.Id > 0)
                        await bidService.PatchAsync(Bid.Id, Bid.Team1Goals.Value, Bid.Team2Goals.Value, null);
                    else
                        Bid.Id = await bidService.PostAsync(Bid);

                    dialogService.HideLoading();
                    await dialogService.ShowConfirm("Has guardado tu marcador correctamente", "Exito");
                    IsBusy = false;
                }
                catch (GalnoroException p)
                {
                    string mssg = string.Empty;
                    switch (p.Code)
                    {
                        // A bad request reads ApiError.Message without a null check, unlike the
                        // default branch.
                        case GalnoroExceptionCode.BadRequestException:
                            mssg = p.ApiError.Message;
                            break;
                        // Prefers the API's error message and falls back to the exception's own
                        // message when there is none.
                        default:
                            if (p.ApiError != null)
                                mssg = p.ApiError.Message;
                            else
                                mssg = p.Message;
                            break;
                    }
                    dialogService.HideLoading();
                    await dialogService.ShowConfirm(mssg, "Error");
                    IsBusy = false;
                }
                catch (Exception e)
                {
                    dialogService.HideLoading();
                    await dialogService.ShowError(e);
                    IsBusy = false;
                }
            }
        }
    }
}
