/*
 * Backs the league-picking step of new-group creation. InitializeAsync takes the NewGroupModel
 * being built, keeps any league it already holds, and fills Leagues with one row view model per
 * league fetched from ILeagueService. Tapping a row through SelectLeagueCommand does one of two
 * things. For a league that is not both active and opened, it shows a dialog. Otherwise it stores
 * the league in SelectedLeague, announces it over MessagingCenter and recolors every row. Validate
 * reports whether a league has been chosen.
 */
using Galnoro.Mobile.Core.Constants;
using Galnoro.Mobile.Core.Models;
using Galnoro.Mobile.Core.Services;
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace Galnoro.Mobile.Core.ViewModels
{
    public class SelectLeagueViewModel : BaseViewModel, INewGroupStepViewModel
    {
        public ObservableCollection<SingleSelectedLeagueViewModel> Leagues { get; set; } = new ObservableCollection<SingleSelectedLeagueViewModel>();

        private readonly ILeagueService leagueService;
        private readonly IDialogService dialogService;

        public SelectLeagueViewModel(ILeagueService leagueService,
            IDialogService dialogService)
        {
            this.leagueService = leagueService;
            this.dialogService = dialogService;
        }

        public LeagueModel SelectedLeague { get; set; }

        public ICommand SelectLeagueCommand => new Command<SingleSelectedLeagueViewModel>(SelectLeague);

        public override async Task InitializeAsync(object parameter)
        {
            // The parameter must be a NewGroupModel, and any other type makes this cast throw.
            var group = (NewGroupModel)parameter;

            if (group.League != null)
            {
                // Restoring the earlier choice before loading lets LoadLeagues mark that league's
                // row as selected when it builds the rows.
                SelectedLeague = group.League;
            }

            dialogService.ShowLoading();
            await LoadLeagues();
            dialogService.HideLoading();
        }

        private async Task LoadLeagues()
        {
            // A single request is made, so at most 20 active leagues ordered by DisplayOrder are
            // shown. Rows are appended to Leagues without clearing it.
            var leagues = (await leagueService.GetAll(new LeagueFilterModel
            {
                PageSize = 20,
                Active = true,
                OrderBy = nameof(LeagueModel.DisplayOrder)
            })).Results;

            foreach (var league in leagues)
            {
                // With no prior selection, SelectedLeague?.Id is null and compares unequal to
                // every Id, so all rows start unselected.
                var selected = SelectedLeague?.Id == league.Id;

                var singleSelectedLeague = new SingleSelectedLeagueViewModel
                {
                    League = league,
                    Selected = selected,
                    BackColor = GetSelectedBackColor(selected),
                    TextColor = GetSelectedTextColor(selected)
                };

                Leagues.Add(singleSelectedLeague);
            }
        }

        private async void SelectLeague(SingleSelectedLeagueViewModel selectedLeague)
        {
            // A league must be both Active and Opened. Otherwise the dialog is shown and the
            // current selection and colors stay as they were.
            if (!selectedLeague.League.Active || !selectedLeague.League.Opened)
            {
                await dialogService.ShowDialog("Este torneo todavía no se encuentra activo", null, null);
                return;
            }

            SelectedLeague = selectedLeague.League;

            // Sent after SelectedLeague is set, so subscribers that read it see the new league.
            MessagingCenter.Send(this, MessagingConstants.LeagueSelectedOnCreation);

            foreach (var league in Leagues)
            {
                // Rows are matched by Id, not by reference. A row whose Id matches the tapped
                // league gets the selected colors and every other row gets the unselected ones.
                league.TextColor = GetSelectedTextColor(league.League.Id == selectedLeague.League.Id);
                league.BackColor = GetSelectedBackColor(league.League.Id == selectedLeague.League.Id);
            }
        }

        private Color GetSelectedTextColor(bool selected)
        {
            return selected ? Color.FromHex("#ffffff") : Color.Black;
        }

        private Color GetSelectedBackColor(bool selected)
        {
            return selected ? Color.FromHex("#ff1d45") : Color.White;
        }

        public bool Validate(out string error)
        {
            error = string.Empty;

            if (SelectedLeague == null)
            {
                error = "Debes seleccionar una liga";
                return false;
            }

            return true;
        }
    }
}
