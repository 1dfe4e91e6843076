/*
 * Builds the view's layout from its XAML, then uses a view model obtained from the shared service
 * register as its binding context.
 */
using Galnoro.Mobile.Core.Behaviors;
using Galnoro.Mobile.Core.Infraestructure;
using Galnoro.Mobile.Core.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Galnoro.Mobile.Core.Views.Shared.NewGroup
{
    public partial class SelectMatchView : ContentView
    {

        public SelectMatchView()
        {
            InitializeComponent();
            // Assigned after InitializeComponent, so bindings declared in the XAML resolve against
            // this view model.
            BindingContext = ServiceRegister.Instance.Resolve<SelectMatchViewModel>();
        }
    }
}
