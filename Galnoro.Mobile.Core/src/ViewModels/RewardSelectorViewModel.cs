/*
 * Base for pickers that choose a league item for one award of a group member and save it.
 * InitializeAsync unpacks the league id, the member and the award name. It looks the award up in
 * the subclass's map, which gives the filter type, title and assign delegate, then loads the first
 * results. Typing goes through SearchTextChanged, which restarts a named timer; when the timer
 * fires, LoadItems runs on the main thread, calls the subclass's Search and refills Items. Save
 * needs a selection: it writes it onto the member with assign, patches the member, tracks the
 * event, lets the subclass send its message and closes the modal.
 */
using Galnoro.Mobile.Core.Constants;
using Galnoro.Mobile.Core.Exceptions;
using Galnoro.Mobile.Core.Models;
using Galnoro.Mobile.Core.Services;
using Galnoro.Mobile.Core.Services.Extensions;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace Galnoro.Mobile.Core.ViewModels
{
    /// <summary>
    /// Picks a league item (player or team) for one award of the member and saves it.
    /// </summary>
    public abstract class RewardSelectorViewModel<TItem> : BaseViewModel where TItem : class
    {
        #region Attributes

        private readonly IGroupService groupService;
        private readonly IDialogService dialogService;
        private readonly INavigationService navigationService;
        private readonly IAnalyticsService analyticsService;
        private readonly string itemName;
        private readonly string itemsName;
        /// <summary>
        /// Keyed by award name; the named tuple elements are unpacked into FilterType, Title and
        /// assign.
        /// </summary>
        private readonly IDictionary<string, (RewardType Type, string Title, Action<GroupUserModel, TItem> Assign)> rewardTypes;

        /// <summary>
        /// Taken from the matching rewardTypes entry in InitializeAsync; Save calls it.
        /// </summary>
        private Action<GroupUserModel, TItem> assign;
        private string title;
        private string searchText;
        private TItem selectedItem;

        #endregion Attributes

        #region Constructors

        /// <summary>
        /// itemName and itemsName are the Spanish words for one and many items; rewardTypes maps
        /// each award name to its type, title and the way the pick goes onto the member.
        /// </summary>
        protected RewardSelectorViewModel(IConnectionService connectionService, IGroupService groupService, IDialogService dialogService,
            INavigationService navigationService, IAnalyticsService analyticsService, string itemName, string itemsName,
            IDictionary<string, (RewardType Type, string Title, Action<GroupUserModel, TItem> Assign)> rewardTypes) : base(connectionService)
        {
            this.groupService = groupService;
            this.dialogService = dialogService;
            this.navigationService = navigationService;
            this.analyticsService = analyticsService;
            this.itemName = itemName;
            this.itemsName = itemsName;
            this.rewardTypes = rewardTypes;

            // Registered stopped, so each keystroke restarts it and a pause searches once.
            AddEventTimer(nameof(SearchText), () => Device.BeginInvokeOnMainThread(async () => await LoadItems()));
        }

        #endregion Constructors

        #region Property Getters/Setters

        /// <summary>
        /// Read by the subclass's Search to limit results to this league.
        /// </summary>
        public int LeagueId { get; set; }

        public GroupUserModel GroupUser { get; set; }

        public RewardType FilterType { get; set; }

        /// <summary>
        /// Protected and get-only, so subclasses expose this same instance under their own names.
        /// </summary>
        protected ObservableCollection<TItem> Items { get; } = new ObservableCollection<TItem>();

        public string Title
        {
            get => title;
            set => SetValue(ref title, value);
        }

        public string SearchText
        {
            get => searchText;
            set => SetValue(ref searchText, value);
        }

        /// <summary>
        /// Protected so subclasses publish it under their own property; the setter notifies the
        /// view.
        /// </summary>
        protected TItem SelectedItem
        {
            get => selectedItem;
            set => SetValue(ref selectedItem, value);
        }

        public ICommand SearchTextChangedCommand => new Command<string>(SearchTextChanged);
        public ICommand SaveCommand => new Command(Save);
        public ICommand CloseCommand => new Command(Close);

        #endregion Property Getters/Setters

        /// <summary>
        /// Searches the league by LeagueId and SearchText, first page of 20.
        /// </summary>
        protected abstract Task<PaginationResponseModel<TItem>> Search();

        /// <summary>
        /// Sends the MessagingCenter message with the concrete selector as sender.
        /// </summary>
        protected abstract void SendSelected();

        /// <summary>
        /// The parameter is the (league id, GroupUserModel, award name) sent by the awards tab.
        /// </summary>
        public override async Task InitializeAsync(object parameter)
        {
            string rewardType;
            (LeagueId, GroupUser, rewardType) = ((int, GroupUserModel, string))parameter;

            // An unknown award name throws to the caller before anything is loaded.
            if (!rewardTypes.TryGetValue(rewardType, out var reward))
                throw new GalnoroException(GalnoroExceptionCode.InvalidRewardType, $"Tipo de premio no válido: {rewardType}");

            (FilterType, Title, assign) = reward;

            // The first load runs with whatever SearchText holds.
            await LoadItems();
        }

        private void SearchTextChanged(string text)
        {
            // Stored at once, so the search that runs when the timer fires uses the latest text.
            SearchText = text;
            // Restarts the timer registered under this key in the constructor.
            StartTimer(nameof(SearchText), null);
        }

        private async Task LoadItems()
        {
            if (!connectionService.IsConnected)
            {
                await dialogService.ShowConnectionError();
                return;
            }

            try
            {
                // Search runs before Clear, so a failed search leaves the previous results
                // visible.
                var result = await Search();

                Items.Clear();
                foreach (var item in result.Results)
                {
                    Items.Add(item);
                }
            }
            catch (GalnoroException e)
            {
                // No loading dialog is shown during searches, so none is hidden here.
                await dialogService.ShowError(e, $"Error cargando {itemsName}. Intenta de nuevo.");
            }
        }

        private async void Save()
        {
            if (SelectedItem == null)
            {
                await dialogService.ShowDialog($"Debes seleccionar un {itemName}", Title);
                return;
            }

            // The member object is changed before the patch, and it keeps the new pick even if the
            // save then fails.
            assign(GroupUser, SelectedItem);

            try
            {
                dialogService.ShowLoading();
                await groupService.PatchGroupUserAsync(GroupUser);
                dialogService.HideLoading();
                analyticsService.Track(AnalyticsConstants.RewardsSaved);
                // The message goes out only after a successful patch and before the modal closes.
                SendSelected();
                await navigationService.RemoveModalAsync();
            }
            catch (GalnoroException e)
            {
                dialogService.HideLoading();
                // The modal stays open so the user can save again.
                await dialogService.ShowDialogBadArgument(e, $"No fue posible guardar el {itemName}, intenta de nuevo");
            }
        }

        private async void Close()
        {
            // Closes without saving, and the member is left unchanged.
            await navigationService.RemoveModalAsync();
        }
    }
}
