/*
 * Represents one reward row with a checkbox and a points entry, and reports every change to its
 * owner through the RewardChanged callback.
 */
using System;
using Galnoro.Mobile.Core.Models;
using Xamarin.Forms;

namespace Galnoro.Mobile.Core.ViewModels
{
    public class SingleSelectedRewardViewModel : BaseViewModel
    {
        #region -- Private properties --

        private string value;
        private bool isChecked;
        private bool textEnabled;
        private bool isEnabled = true;

        #endregion

        #region -- Public properties --

        public RewardModel Reward { get; set; }
        /// <summary>
        /// Normally derived from Value; setting it directly doesn't notify the owner.
        /// </summary>
        public int? Points { get; set; }
        public string Value 
        { 
            get
            {
                return this.value;
            }
            // Parses the text into Points, then notifies the owner. For example, "12" gives 12,
            // while "", "abc" or null give null.
            set
            {
                this.SetValue(ref this.value, value);
                Points = int.TryParse(value, out var points) ? points : (int?)null;
                this.RewardChanged?.Invoke(this);
            }
        }
        public bool TextEnabled
        {
            get
            {
                return this.textEnabled;
            }
            set
            {
                this.SetValue(ref this.textEnabled, value);
            }
        }

        public bool IsEnabled
        {
            get
            {
                return this.isEnabled;
            }
            set
            {
                this.SetValue(ref this.isEnabled, value);
            }
        }

        public bool IsChecked
        {
            get
            {
                return this.isChecked;
            }
            // The points box is enabled only when the row is both enabled and checked. Unchecking
            // a checked row clears Value, whose setter resets Points and notifies the owner, so
            // the early return avoids a second call. Any other set, including unchecked to
            // unchecked, notifies here.
            set
            {
                var oldIsChecked = this.isChecked;
                this.SetValue(ref this.isChecked, value);
                this.TextEnabled = this.IsEnabled && value;
                if (!value && oldIsChecked != value)
                {
                    this.Value = null;
                    return;
                }
                this.RewardChanged?.Invoke(this);
            }
        }

        public Action<SingleSelectedRewardViewModel> RewardChanged { get; set; }
        #endregion
    }
}
