/*
 * Master-detail root page that loads its compiled XAML layout and then binds it to a
 * MainViewModel.
 */
using Galnoro.Mobile.Core.Infraestructure;
using Galnoro.Mobile.Core.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Galnoro.Mobile.Core.Views {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MainView : MasterDetailPage {
        public MainView() {
            InitializeComponent();

            // The view model is resolved from the shared ServiceRegister instance rather than
            // constructed by the page.
            BindingContext = ServiceRegister.Instance.Resolve<MainViewModel>();
        }
    }
}
