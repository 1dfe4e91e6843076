/*
 * Shows the real score of a match and the scores the group's members gave it. InitializeAsync
 * takes the user's bid, sets the score texts and a first filter, and then LoadBids fetches a page
 * and appends it to Bids. NextPage advances the filter's page and loads again, so the list grows
 * page by page. ShowDetail opens a member's points detail, and Close removes the modal.
 */
using Galnoro.Mobile.Core.Exceptions;
using Galnoro.Mobile.Core.Models;
using Galnoro.Mobile.Core.Services;
using Galnoro.Mobile.Core.Services.Extensions;
using Galnoro.Mobile.Core.Views.Shared;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace Galnoro.Mobile.Core.ViewModels
{
    /// <summary>
    /// A match's result and the scores the group's members gave it, a page at a time.
    /// </summary>
    public class CompareBidViewModel : BaseViewModel
    {
        #region Fields
        private readonly IBidService bidService;
        private readonly IDialogService dialogService;
        private readonly INavigationService navigationService;

        private BidModel bid;
        private string team1Goals;
        private string team2Goals;
        private bool showList;
        private bool showNotFoundItems;
        private bool hasNextPage;
        private int listHeight;
        #endregion

        #region Constructors
        public CompareBidViewModel(IConnectionService connectionService, IBidService bidService, IDialogService dialogService, INavigationService navigationService) : base(connectionService)
        {
            this.bidService = bidService;
            this.dialogService = dialogService;
            this.navigationService = navigationService;
        }
        #endregion

        #region Properties
        public BidModel Bid
        {
            get => bid;
            set => SetValue(ref bid, value);
        }

        public string Team1Goals
        {
            get => team1Goals;
            set => SetValue(ref team1Goals, value);
        }

        public string Team2Goals
        {
            get => team2Goals;
            set => SetValue(ref team2Goals, value);
        }

        public ObservableCollection<BidModel> Bids { get; } = new ObservableCollection<BidModel>();

        public BidFilterModel Filter { get; set; }

        public bool ShowList
        {
            get => showList;
            set => SetValue(ref showList, value);
        }

        public bool ShowNotFoundItems
        {
            get => showNotFoundItems;
            set => SetValue(ref showNotFoundItems, value);
        }

        public bool HasNextPage
        {
            get => hasNextPage;
            set => SetValue(ref hasNextPage, value);
        }

        public int ListHeight
        {
            get => listHeight;
            set => SetValue(ref listHeight, value);
        }
        #endregion

        #region Commands
        public ICommand NextPageCommand => new Command(NextPage);

        public ICommand ShowDetailCommand => new Command<BidModel>(ShowDetail);

        public ICommand CloseCommand => new Command(Close);
        #endregion

        #region Methods
        /// <summary>
        /// The parameter is the user's bid for the match, which carries the group and the match.
        /// </summary>
        public override async Task InitializeAsync(object parameter)
        {
            // The parameter must be a BidModel with Group and LeagueMatch set; the cast fails on
            // anything else.
            Bid = (BidModel)parameter;
            // A match not yet played shows "-" for each team.
            Team1Goals = Bid.LeagueMatch.Team1Goals?.ToString() ?? "-";
            Team2Goals = Bid.LeagueMatch.Team2Goals?.ToString() ?? "-";
            // The first page holds 10 bids, ordered by points.
            Filter = new BidFilterModel { Page = 0, PageSize = 10, OrderByEnum = OrderByBid.Points };

            await LoadBids();
        }

        private async Task LoadBids()
        {
            if (!connectionService.IsConnected)
            {
                await dialogService.ShowConnectionError();
                return;
            }

            try
            {
                dialogService.ShowLoading();
                var result = await bidService.GetBidsByGroupAndMatch(Bid.Group.Id, Bid.LeagueMatch.Id, Filter);

                // Results are appended, not replaced, so earlier pages stay listed.
                foreach (var item in result.Results)
                {
                    Bids.Add(item);
                }

                // Drives whether the view offers another page.
                HasNextPage = result.Meta.HasNextPage;
                // With no bids at all, the list is hidden and the empty notice is shown.
                ShowList = Bids.Count > 0;
                ShowNotFoundItems = !ShowList;
                // About 45 units per row.
                ListHeight = Bids.Count * 45;
                dialogService.HideLoading();
            }
            catch (GalnoroException ex)
            {
                // Only GalnoroException is caught here; the overlay is hidden before the error
                // dialog.
                dialogService.HideLoading();
                await dialogService.ShowError(ex, "Error cargando marcadores. Intenta de nuevo.");
            }
        }

        private async void NextPage()
        {
            // The page is advanced before loading: after the first page, Page goes from 0 to 1.
            Filter.Page++;
            await LoadBids();
        }

        private async void ShowDetail(BidModel item)
        {
            // The detail page gets the group and a member row built from the tapped bid, with only
            // User set.
            await navigationService.NavigateToModalAsync<PointsDetailsView>((Bid.Group, new GroupUserModel { User = item.User }));
        }

        private async void Close()
        {
            // Closes this modal page.
            await navigationService.RemoveModalAsync();
        }
        #endregion
    }
}
