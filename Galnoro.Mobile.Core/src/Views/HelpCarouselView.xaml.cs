/*
 * Builds the help carousel page from its XAML and binds it to a view model resolved from the
 * shared service register.
 */
using Xamarin.Forms;
using Galnoro.Mobile.Core.ViewModels;
using Galnoro.Mobile.Core.Infraestructure;

namespace Galnoro.Mobile.Core.Views
{
    public partial class HelpCarouselView : ContentPage
    {
        public HelpCarouselView()
        {
            InitializeComponent();
            // The page does not construct its view model; it resolves it from the register.
            this.BindingContext = ServiceRegister.Instance.Resolve<HelpCarouselViewModel>();
        }
    }
}
