/*
 * Code-behind for a Xamarin.Forms view that builds its XAML layout and binds it to a view model
 * resolved from the service registry.
 */
using Galnoro.Mobile.Core.ViewModels;
using Galnoro.Mobile.Core.Infraestructure;
using Galnoro.Mobile.Core.Effects;
using Xamarin.Forms;

namespace Galnoro.Mobile.Core.Views.Shared.NewGroup
{
    public partial class SetUsersView : ContentView
    {
        public SetUsersView()
        {
            InitializeComponent();
			// Assigned after InitializeComponent, so the XAML bindings take their values from the
			// resolved view model.
			BindingContext = ServiceRegister.Instance.Resolve<SetUsersViewModel>();
        }
    }
}
