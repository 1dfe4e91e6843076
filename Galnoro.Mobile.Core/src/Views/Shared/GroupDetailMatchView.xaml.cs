/*
 * Loads its compiled XAML layout, then binds it to a GroupDetailMatchViewModel resolved from the
 * app's service register.
 */
using Galnoro.Mobile.Core.Infraestructure;
using Galnoro.Mobile.Core.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Galnoro.Mobile.Core.Views.Shared
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class GroupDetailMatchView : ContentView
    {
        public GroupDetailMatchView()
        {
            InitializeComponent();
            // The view model is resolved rather than constructed here, so its lifetime follows its
            // registration.
            BindingContext = ServiceRegister.Instance.Resolve<GroupDetailMatchViewModel>();
        }
    }
}
