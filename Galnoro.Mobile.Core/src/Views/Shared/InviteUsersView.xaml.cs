/*
 * Builds a compiled XAML page and binds its controls to an InviteUsersViewModel taken from the
 * shared ServiceRegister instance.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Galnoro.Mobile.Core.ViewModels;
using Galnoro.Mobile.Core.Infraestructure;

namespace Galnoro.Mobile.Core.Views.Shared
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class InviteUsersView : ContentPage
    {
        public InviteUsersView()
        {
            InitializeComponent();

            // The view model comes from the register, not from a direct constructor call.
            BindingContext = ServiceRegister.Instance.Resolve<InviteUsersViewModel>();
        }
    }
}
