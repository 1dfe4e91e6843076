/*
 * Content page that loads its compiled XAML layout and then binds it to a MenuViewModel.
 */
using Galnoro.Mobile.Core.Infraestructure;
using Galnoro.Mobile.Core.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Galnoro.Mobile.Core.Views {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MenuView : ContentPage {
        public MenuView() {
            InitializeComponent();

            // As in MainView, the view model comes from ServiceRegister.Instance rather than being
            // created by the page.
            BindingContext = ServiceRegister.Instance.Resolve<MenuViewModel>();
        }
    }
}
