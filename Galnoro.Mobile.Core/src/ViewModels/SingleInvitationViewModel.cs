/*
 * Holds one invitation row's email text, add-button visibility, invalid flag and text colour, and
 * hands input with several addresses back to its owner through SplitEmailsEvent.
 */
using System;
using Xamarin.Forms;

namespace Galnoro.Mobile.Core.ViewModels
{
    public class SingleInvitationViewModel : BaseViewModel
    {
        #region -- Private properties --

        private string email;
        private bool isShowingAddButton;
        private bool isInvalid;
        private Color textColor;

        #endregion

        #region -- Public properties --

        public string Email
        {
            get
            {
                return this.email;
            }
            set
            {
                var updateEmail = false;
                if (value != null)
                {
                    if (value.Contains(",") || value.Contains(";"))
                    {
                        var emails = value.Split(new char[] { ',', ';' });
                        this.SplitEmailsEvent?.Invoke(emails, this);
                        value = emails[0];
                        updateEmail = true;
                    }
                }
                this.SetValue(ref this.email, value, forceChange: updateEmail);
            }
        }
        public bool IsShowingAddButton
        {
            get
            {
                return this.isShowingAddButton;
            }
            set
            {
                this.SetValue(ref this.isShowingAddButton, value);
            }
        }

        public bool IsInvalid
        {
            get
            {
                return this.isInvalid;
            }
            set
            {
                this.SetValue(ref this.isInvalid, value);
                // Red marks an invalid address; otherwise the normal text colour is restored.
                this.TextColor = this.isInvalid ? Color.Red : Color.FromHex("#2a292e");
            }
        }

        /// <summary>
        /// Holds no assigned colour until IsInvalid is first set.
        /// </summary>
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

        /// <summary>
        /// A public field assigned by the owning list. When it is null, splitting still cuts this
        /// row down to its first part, but no other rows are created.
        /// </summary>
        public Action<string[], SingleInvitationViewModel> SplitEmailsEvent;

        #endregion
    }
}
