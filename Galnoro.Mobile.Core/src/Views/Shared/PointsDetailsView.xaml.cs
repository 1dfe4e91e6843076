/*
 * Builds a compiled XAML page whose bindings target a view model fetched from the shared service
 * register.
 */
using Galnoro.Mobile.Core.Infraestructure;
using Galnoro.Mobile.Core.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Galnoro.Mobile.Core.Views.Shared
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PointsDetailsView : ContentPage
    {
        public PointsDetailsView()
        {
            InitializeComponent();

            // The view model is resolved each time a page is constructed.
            BindingContext = ServiceRegister.Instance.Resolve<PointsDetailsViewModel>();
        }
    }
}
