/*
 * Code-behind for a compiled-XAML page whose view model comes from the service register. The
 * page's appearing and disappearing events are forwarded to that view model as awaited async calls
 * before the base handlers run.
 */
using Galnoro.Mobile.Core.Infraestructure;
using Galnoro.Mobile.Core.ViewModels;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Galnoro.Mobile.Core.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class GroupDetailView
    {
        #region Constructors

        public GroupDetailView()
        {
            InitializeComponent();
            BindingContext = ServiceRegister.Instance.Resolve<GroupDetailViewModel>();
        }

        #endregion

        #region Protected methods

        protected override async void OnDisappearing()
        {
            // The base handler runs only after DisappearingAsync completes. The "as" cast needs
            // BindingContext to still be a GroupDetailViewModel.
            await (BindingContext as GroupDetailViewModel).DisappearingAsync();

            base.OnDisappearing();
        }

        protected override async void OnAppearing()
        {
            // Same order here: AppearingAsync finishes before base.OnAppearing runs.
            await (BindingContext as GroupDetailViewModel).AppearingAsync();

            base.OnAppearing();
        }

        #endregion
    }
}
