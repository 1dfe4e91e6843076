/*
 * Xamarin.Forms page that takes its bindings from a view model resolved through the service
 * register and ignores the hardware back button.
 */
using Galnoro.Mobile.Core.Infraestructure;
using Galnoro.Mobile.Core.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Galnoro.Mobile.Core.Views.Shared
{ 
    public partial class CompareBidView : ContentPage
    {
        public CompareBidView ()
        {
            InitializeComponent();
            // Set after InitializeComponent, so the XAML-built elements inherit this view model as
            // their binding source.
            this.BindingContext = ServiceRegister.Instance.Resolve<CompareBidViewModel>();
        }

        protected override bool OnBackButtonPressed()
        {
            // Returning true marks the press as handled, so the back button does not close this
            // page.
            return true;
        }
    }
}
