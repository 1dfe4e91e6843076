/*
 * Code-behind for a Xamarin.Forms page that gets its view model from the service register and
 * focuses the search input whenever the page appears.
 */
using System;
using Galnoro.Mobile.Core.Infraestructure;
using Galnoro.Mobile.Core.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Galnoro.Mobile.Core.Views.Shared
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PlayerSelectorView : ContentPage
    {
        public PlayerSelectorView()
        {
            InitializeComponent();

            BindingContext = ServiceRegister.Instance.Resolve<PlayerSelectorViewModel>();

            // Subscribed once, so focus returns to the search input on every appearance, not only
            // the first.
            Appearing += OnViewAppearing;
        }

        void OnViewAppearing(object sender, EventArgs e)
        {
            SearchTextInput.Focus();
        }
    }
}
