/*
 * Builds the rate-app page from its XAML markup, then binds it to a view model resolved from the
 * shared service register.
 */
using Galnoro.Mobile.Core.Infraestructure;
using Galnoro.Mobile.Core.ViewModels;
using Xamarin;
using Xamarin.Forms;

namespace Galnoro.Mobile.Core.Views
{
	public partial class RateAppView : ContentPage
	{
		public RateAppView()
		{
			InitializeComponent ();
		    BindingContext = ServiceRegister.Instance.Resolve<RateAppViewModel>();
		}
	}
}
