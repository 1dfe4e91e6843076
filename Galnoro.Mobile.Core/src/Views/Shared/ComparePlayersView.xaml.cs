/*
 * Page with compiled XAML whose view model comes from the shared service register.
 */
namespace Galnoro.Mobile.Core.Views.Shared
{
    using Infraestructure;
    using ViewModels;

    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ComparePlayersView : ContentPage
    {
        public ComparePlayersView()
        {
            this.InitializeComponent();

            // Set after InitializeComponent so the controls built from XAML already exist and
            // inherit this context.
            BindingContext = ServiceRegister.Instance.Resolve<ComparePlayersViewModel>();
        }
    }
}
