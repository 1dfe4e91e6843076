/*
 * Code-behind for the sign-in page: builds the XAML content, then sets a LoginViewModel from the
 * app's service container as binding context.
 */
using Galnoro.Mobile.Core.Infraestructure;
using Galnoro.Mobile.Core.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Galnoro.Mobile.Core.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoginView : ContentPage
    {
        public LoginView()
        {
            InitializeComponent();

            this.BindingContext = ServiceRegister.Instance.Resolve<LoginViewModel>();
        }
    }
}
