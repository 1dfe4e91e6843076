/*
 * Builds the list of email rows for inviting users to a new group and turns the valid addresses
 * into the group's user list. InitializeAsync takes the group being built, fills in one row per
 * existing user plus a trailing blank row, and sends a message announcing the step. Every row
 * shares the SplitEmailsEvent callback, so pasting several addresses into one row spreads them
 * over new rows. Only the last row is meant to show the add button.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows.Input;
using System.Collections.Generic;
using Galnoro.Mobile.Core.Models;
using System.Threading.Tasks;
using Xamarin.Forms;
using Galnoro.Mobile.Core.Constants;
using Galnoro.Mobile.Core.Services.Extensions;

namespace Galnoro.Mobile.Core.ViewModels
{
    public class SetUsersViewModel : BaseViewModel, INewGroupStepViewModel
    {
        #region -- Public properties --

        public ObservableCollection<SingleInvitationViewModel> Emails { get; set; } = new ObservableCollection<SingleInvitationViewModel>();
        public NewGroupModel Group { get; set; }

        public ICommand AddNewEmailCommand => new Command(this.AddNewEmail);
        public ICommand RemoveEmailCommand => new Command<SingleInvitationViewModel>(this.RemoveEmail);

        #endregion

        #region -- Public methods --

        public override Task InitializeAsync(object parameter)
        {
            this.Group = (NewGroupModel)parameter;
            this.LoadEmails();
            MessagingCenter.Send(this, MessagingConstants.SetUsersOnCreation);
            return base.InitializeAsync(parameter);
        }

        private void LoadEmails()
        {
            if (this.Group.Users != null)
            {
                foreach (var user in this.Group.Users)
                {
                    // Rows restored from existing users leave IsShowingAddButton at its default of
                    // false; the blank row added next is the one that shows it.
                    this.Emails.Add(new SingleInvitationViewModel { Email = user.User.Email, SplitEmailsEvent = this.SplitEmailsEvent });
                }
            }
            this.AddEmptyEmail();
        }

        private void SplitEmailsEvent(string[] emails, SingleInvitationViewModel invitationModel)
        {
            for (int i = 0; i < emails.Length; i++)
            {
                if (i > 0)
                {
                    this.AddEmptyEmail(emails[i].Trim(), i == emails.Length - 1);
                }
            }
            invitationModel.IsShowingAddButton = false;
        }

        private void AddNewEmail(object obj)
        {
            this.AddEmptyEmail();
            this.RefreshAddButtons();
        }

        private void AddEmptyEmail(string email = null, bool isShowingAddButton = true)
        {
            this.Emails.Add(new SingleInvitationViewModel { IsShowingAddButton = isShowingAddButton, SplitEmailsEvent = this.SplitEmailsEvent, Email = email });
        }

        /// <summary>
        /// Expects at least one row. It hides the button on the second-to-last row and shows it on
        /// the last.
        /// </summary>
        private void RefreshAddButtons()
        {
            if (this.Emails.Count > 1)
            {
                this.Emails[this.Emails.Count - 2].IsShowingAddButton = false;
            }
            this.Emails[this.Emails.Count - 1].IsShowingAddButton = true;
        }

        private void RemoveEmail(SingleInvitationViewModel email)
        {
            this.Emails.Remove(email);
            this.RefreshAddButtons();
        }

        /// <summary>
        /// Blank rows are skipped, and the first non-blank invalid address is flagged and stops the
        /// check. Group.Users is replaced only when at least one valid address was found.
        /// </summary>
        public bool Validate(out string error)
        {
            error = string.Empty;
            var users = new List<GroupUserModel>();

            foreach (var item in this.Emails)
            {
                if (!string.IsNullOrEmpty(item.Email) && item.Email.IsValidEmail())
                {
                    item.IsInvalid = false;
                    users.Add(new GroupUserModel { User = new UserModel { Email = item.Email } });
                }
                else if (!string.IsNullOrEmpty(item.Email))
                {
                    item.IsInvalid = true;
                    error = "Valida que todos los correos estén correctamente diligenciados";
                    return false;
                }
            }

            if (users.Count == 0)
            {
                error = "Debes ingresar al menos un correo";
                return false;
            }

            this.Group.Users = users;
            return true;
        }

        #endregion
    }
}
