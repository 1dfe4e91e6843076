/*
 * Wraps a league match for a selectable list, with a selected flag and text, background and versus
 * colours, each stored through SetValue.
 */
using Galnoro.Mobile.Core.Models;
using Xamarin.Forms;

namespace Galnoro.Mobile.Core.ViewModels
{
    public class SingleSelectedMatchViewModel : BaseViewModel
    {
        #region -- Private properties --

        private bool selected;
        private Color textColor;
        private Color backColor;
        private Color vsColor;
        #endregion

        #region -- Public properties --

        /// <summary>
        /// A plain auto-property, so assigning Match goes through no SetValue call.
        /// </summary>
        public LeagueMatchModel Match { get; set; } 

        /// <summary>
        /// Selected doesn't recolour the row by itself; the colours are set from outside.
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

        public Color VsColor
        {
            get
            {
                return this.vsColor;
            }
            set
            {
                this.SetValue(ref this.vsColor, value);
            }
        }

        /// <summary>
        /// VsColor starts from a fixed hex colour. Writing the field directly skips SetValue, so
        /// nothing passes through it during construction.
        /// </summary>
        public SingleSelectedMatchViewModel() : base()
        {
            this.vsColor = Color.FromHex("#ff1d45");
        }
        #endregion
    }
}
