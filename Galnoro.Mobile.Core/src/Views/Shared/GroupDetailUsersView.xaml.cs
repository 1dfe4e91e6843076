/*
 * Builds a group users panel from its XAML and binds it to a view model that the shared service
 * register supplies when the view is constructed.
 */
using Galnoro.Mobile.Core.Infraestructure;
using Galnoro.Mobile.Core.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Galnoro.Mobile.Core.Views.Shared
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class GroupDetailUsersView : ContentView
    {
        public GroupDetailUsersView()
        {
            InitializeComponent();
            // The caller cannot pass a view model; every instance binds to whatever the register
            // returns.
            BindingContext = ServiceRegister.Instance.Resolve<GroupDetailUsersViewModel>();
        }
    }
}
