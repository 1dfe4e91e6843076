/*
 * Code-behind for the site selection page. It builds the XAML-defined controls, then resolves its
 * view model from ServiceRegister and uses it as the binding context.
 */
using Galnoro.Mobile.Core.Infraestructure;
using Galnoro.Mobile.Core.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Galnoro.Mobile.Core.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SiteSelectorView : ContentPage
    {
        public SiteSelectorView()
        {
            InitializeComponent();

            this.BindingContext =
              ServiceRegister.Instance.Resolve<SiteSelectorViewModel>();
        }
    }
}
