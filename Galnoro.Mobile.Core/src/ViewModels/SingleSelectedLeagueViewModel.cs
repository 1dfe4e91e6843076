/*
 * Wraps a league for a selectable list, exposing a selected flag plus text and background colours
 * that each store through SetValue.
 */
using Galnoro.Mobile.Core.Models;
using Xamarin.Forms;

namespace Galnoro.Mobile.Core.ViewModels
{
    public class SingleSelectedLeagueViewModel : BaseViewModel
    {
        #region -- Private properties --

        private bool selected;
        private Color textColor;
        private Color backColor;

        #endregion

        #region -- Public properties --

        /// <summary>
        /// A plain auto-property, so replacing League goes through no SetValue call.
        /// </summary>
        public LeagueModel League { get; set; }

        /// <summary>
        /// Changing Selected doesn't touch TextColor or BackColor here; whoever owns the row sets
        /// the colours.
        /// </summary>
        public bool Selected
        {
            get
            {
                return this.selected;
            }
            set
            {
                this.SetValue(ref this.selected, value);
            }
        }

        public Color TextColor
        {
            get
            {
                return this.textColor;
            }
            set
            {
                this.SetValue(ref this.textColor, value);
            }
        }

        public Color BackColor
        {
            get
            {
                return this.backColor;
            }
            set
            {
                this.SetValue(ref this.backColor, value);
            }
        }

        #endregion
    }
}
