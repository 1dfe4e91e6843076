/*
 * Loads the XAML layout, then binds the view to a SetRewardsViewModel taken from the service
 * register.
 */
using Galnoro.Mobile.Core.Controls;
using Galnoro.Mobile.Core.Models;
using Galnoro.Mobile.Core.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Galnoro.Mobile.Core.Views.Shared.NewGroup
{
    public partial class SetRewardsView : ContentView
    {
        public SetRewardsView ()
		{
			InitializeComponent ();
            // Child elements created from the XAML inherit this binding context, so their bindings
            // resolve against the view model.
            BindingContext = Infraestructure.ServiceRegister.Instance.Resolve<SetRewardsViewModel>();
		}
    }
}
