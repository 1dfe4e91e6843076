/*
 * Content view whose XAML bindings use a SelectLeagueViewModel obtained from the shared
 * ServiceRegister instance.
 */
using Xamarin.Forms;

using Galnoro.Mobile.Core.Infraestructure;
using Galnoro.Mobile.Core.ViewModels;

namespace Galnoro.Mobile.Core.Views.Shared.NewGroup
{
	public partial class SelectLeagueView : ContentView
	{
		public SelectLeagueView()
		{
			InitializeComponent();

            // Set after InitializeComponent, so the view model applies to the XAML-built controls.
            BindingContext = ServiceRegister.Instance.Resolve<SelectLeagueViewModel>();
		}
	}
}
