/*
 * Page that resolves its view model from the service register as its binding context, then puts
 * keyboard focus on the search input whenever it appears.
 */
using System;
using Galnoro.Mobile.Core.Infraestructure;
using Galnoro.Mobile.Core.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Galnoro.Mobile.Core.Views.Shared
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TeamSelectorView : ContentPage
    {
        public TeamSelectorView()
        {
            InitializeComponent();
            BindingContext = ServiceRegister.Instance.Resolve<TeamSelectorViewModel>();
            // Appearing fires every time the page comes back on screen, so focus is set again each
            // time.
            Appearing += OnViewAppearing;
        }

        void OnViewAppearing(object sender, EventArgs e)
        {
            SearchTextInput.Focus();
        }
    }
}
