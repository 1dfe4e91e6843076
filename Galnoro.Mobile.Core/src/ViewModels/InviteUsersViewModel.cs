/*
 * Backs the invite modal opened from a group's members tab. InitializeAsync keeps the group passed
 * in. Invite gathers the three e-mail fields, checks them, and sends the non-blank ones in one
 * request under the group's id. Success shows a toast and closes the modal, while a refused
 * request shows the server's message and keeps the fields for another try.
 */
using Galnoro.Mobile.Core.Exceptions;
using Galnoro.Mobile.Core.Models;
using Galnoro.Mobile.Core.Services;
using Galnoro.Mobile.Core.Services.Extensions;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace Galnoro.Mobile.Core.ViewModels
{
    /// <summary>
    /// Invites up to three e-mails to a group; blank fields are skipped.
    /// </summary>
    public class InviteUsersViewModel : BaseViewModel
    {
        #region Attributes

        private readonly IGroupService groupService;
        private readonly IDialogService dialogService;
        private readonly INavigationService navigationService;

        private string email1;
        private string email2;
        private string email3;

        #endregion Attributes

        #region Constructors

        public InviteUsersViewModel(IConnectionService connectionService, IGroupService groupService,
            IDialogService dialogService, INavigationService navigationService) : base(connectionService)
        {
            this.groupService = groupService;
            this.dialogService = dialogService;
            this.navigationService = navigationService;
        }

        #endregion Constructors

        #region Property Getters/Setters

        /// <summary>
        /// Set from the navigation parameter; a parameter that is not a GroupModel leaves it null.
        /// </summary>
        public GroupModel Group { get; set; }

        public string Email1
        {
            get => email1;
            set => SetValue(ref email1, value);
        }

        public string Email2
        {
            get => email2;
            set => SetValue(ref email2, value);
        }

        public string Email3
        {
            get => email3;
            set => SetValue(ref email3, value);
        }

        public ICommand InviteCommand => new Command(Invite);
        public ICommand CloseCommand => new Command(Close);

        #endregion Property Getters/Setters

        public override Task InitializeAsync(object parameter)
        {
            Group = parameter as GroupModel;
            return base.InitializeAsync(parameter);
        }

        private async void Invite()
        {
            var emails = new[] { Email1, Email2, Email3 }
                .Where(c => !string.IsNullOrWhiteSpace(c))
                .Select(c => c.Trim())
                .ToArray();

            // The format check runs before the count check, so any malformed address stops the
            // invite even when the others are valid.
            if (emails.Any(c => !c.IsValidEmail()))
            {
                await dialogService.ShowDialog("Valida que todos los correos estén correctamente diligenciados", "Invitar usuarios");
                return;
            }

            // Reached only when every field was blank.
            if (emails.Length == 0)
            {
                await dialogService.ShowDialog("Debes ingresar al menos un correo", "Invitar usuarios");
                return;
            }

            // Connectivity is checked last, after all the local checks have passed.
            if (!connectionService.IsConnected)
            {
                await dialogService.ShowConnectionError();
                return;
            }

            try
            {
                dialogService.ShowLoading();
                await groupService.InviteUsersAsync(Group.Id, emails);
                dialogService.HideLoading();
                dialogService.ShowToast("Invitaciones enviadas correctamente");
                // The modal closes only on success; on failure, the entered addresses stay.
                await navigationService.RemoveModalAsync();
            }
            catch (GalnoroException e)
            {
                dialogService.HideLoading();
                await dialogService.ShowDialogBadArgument(e, "No fue posible invitar a los usuarios, intenta de nuevo");
            }
        }

        private async void Close()
        {
            // Closes without sending, whatever the fields hold.
            await navigationService.RemoveModalAsync();
        }
    }
}
