/*
 * Tracks which of the two game modes, GroupType.Rounds or GroupType.Match, the user picked in the
 * new-group wizard, and repaints both options by setting six bound colors. A choice arrives from
 * InitializeAsync, which restores it from the NewGroupModel passed in, or from
 * SelectGroupTypeCommand, which parses the mode name, recolors and broadcasts
 * GroupTypeSelectedOnCreation. Validate lets the wizard refuse to continue while nothing is
 * chosen, and ShowHelpCommand opens a dialog explaining either mode.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Galnoro.Mobile.Core.Constants;
using Galnoro.Mobile.Core.Models;
using Galnoro.Mobile.Core.Services;
using Xamarin.Forms;

namespace Galnoro.Mobile.Core.ViewModels
{
    /// <summary>
    /// First wizard step: the kind of game, a whole tournament or a single match.
    /// </summary>
    public class SelectGroupTypeViewModel : BaseViewModel, INewGroupStepViewModel
    {
        #region -- Private properties --

        /// <summary>
        /// Used only by ShowHelp to open the explanation dialogs.
        /// </summary>
        private readonly IDialogService dialogService;
        private Color roundsBackColor;
        private Color roundsTextColor;
        private Color roundsLinkColor;
        private Color matchBackColor;
        private Color matchTextColor;
        private Color matchLinkColor;

        #endregion

        #region -- Public properties --

        public SelectGroupTypeViewModel(IDialogService dialogService)
        {
            this.dialogService = dialogService;
            // SelectedGroupType is still null here, so both comparisons in MarkSelectedGroupType
            // are false and both options start in the unselected colors.
            this.MarkSelectedGroupType();
        }

        /// <summary>
        /// A plain auto-property that raises no change notification and does not recolor, so every
        /// write here is followed by MarkSelectedGroupType.
        /// </summary>
        public GroupType? SelectedGroupType { get; set; }

        public Color RoundsBackColor
        {
            get => this.roundsBackColor;
            set => this.SetValue(ref this.roundsBackColor, value);
        }

        public Color RoundsTextColor
        {
            get => this.roundsTextColor;
            set => this.SetValue(ref this.roundsTextColor, value);
        }

        public Color RoundsLinkColor
        {
            get => this.roundsLinkColor;
            set => this.SetValue(ref this.roundsLinkColor, value);
        }

        public Color MatchBackColor
        {
            get => this.matchBackColor;
            set => this.SetValue(ref this.matchBackColor, value);
        }

        public Color MatchTextColor
        {
            get => this.matchTextColor;
            set => this.SetValue(ref this.matchTextColor, value);
        }

        public Color MatchLinkColor
        {
            get => this.matchLinkColor;
            set => this.SetValue(ref this.matchLinkColor, value);
        }

        /// <summary>
        /// A new Command is built on every read of these properties; a binding keeps the instance
        /// it read.
        /// </summary>
        public ICommand SelectGroupTypeCommand => new Command<string>(this.SelectGroupType);
        public ICommand ShowHelpCommand => new Command<string>(this.ShowHelp);

        #endregion

        #region -- Public methods --

        /// <summary>
        /// The parameter must be a NewGroupModel: any other type makes the cast throw
        /// InvalidCastException, and null makes it throw NullReferenceException.
        /// </summary>
        public override Task InitializeAsync(object parameter)
        {
            // A type chosen earlier shows selected again.
            this.SelectedGroupType = ((NewGroupModel)parameter).GroupType;
            this.MarkSelectedGroupType();
            return base.InitializeAsync(parameter);
        }

        public bool Validate(out string error)
        {
            error = string.Empty;

            // Null is the only failing case; either enum value passes, and the empty error is what
            // callers get on success.
            if (this.SelectedGroupType == null)
            {
                error = "Debes seleccionar una modalidad de juego";
                return false;
            }

            return true;
        }

        #endregion

        #region -- Private methods --

        /// <summary>
        /// The parameter is the GroupType member's name, "Rounds" or "Match".
        /// </summary>
        private void SelectGroupType(string groupType)
        {
            // This Enum.Parse overload is case-sensitive: a string that is not a member name
            // throws ArgumentException and null throws ArgumentNullException, so the command
            // parameter must spell "Rounds" or "Match" exactly.
            this.SelectedGroupType = (GroupType)Enum.Parse(typeof(GroupType), groupType);
            this.MarkSelectedGroupType();
            // Sent after recoloring and with no payload, so subscribers read the choice from the
            // sender's SelectedGroupType.
            MessagingCenter.Send(this, MessagingConstants.GroupTypeSelectedOnCreation);
        }

        private void MarkSelectedGroupType()
        {
            // Comparing the nullable value gives false for null, so at most one flag is true; for
            // Match, rounds is false and match is true.
            var rounds = this.SelectedGroupType == GroupType.Rounds;
            var match = this.SelectedGroupType == GroupType.Match;
            // A selected option gets the #ff1d45 background with white text and link; an
            // unselected one gets a white background, black text and a #ff1d45 link.
            this.RoundsBackColor = rounds ? Color.FromHex("#ff1d45") : Color.White;
            this.RoundsTextColor = rounds ? Color.White : Color.Black;
            this.RoundsLinkColor = rounds ? Color.White : Color.FromHex("#ff1d45");
            this.MatchBackColor = match ? Color.FromHex("#ff1d45") : Color.White;
            this.MatchTextColor = match ? Color.White : Color.Black;
            this.MatchLinkColor = match ? Color.White : Color.FromHex("#ff1d45");
        }

        /// <summary>
        /// Async void so it fits the Command's Action signature; the command returns before the
        /// dialog is closed.
        /// </summary>
        private async void ShowHelp(string groupType)
        {
            // Any other string, including null, shows the single-match help.
            if (groupType == nameof(GroupType.Rounds))
            {
                await this.dialogService.ShowDialog("Pronostica el marcador de todos los partidos del torneo y, si el grupo los incluye, el podio y los premios de jugadores (goleador, asistente, ...). Cada acierto suma los puntos que el grupo otorga a ese premio y gana quien tenga más puntos al terminar el torneo.", "Torneo completo");
            }
            else
            {
                await this.dialogService.ShowDialog("Pronostica el marcador de un solo partido del torneo. Cada acierto (ganador, marcador exacto, goles de un equipo, ...) suma los puntos que el grupo otorga a ese premio y gana quien tenga más puntos al terminar el partido.", "Solo un partido");
            }
        }

        #endregion
    }
}
