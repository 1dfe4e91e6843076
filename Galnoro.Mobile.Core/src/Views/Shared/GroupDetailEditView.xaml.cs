/*
 * Shared view whose constructor builds its XAML-defined controls, then binds them to a
 * GroupDetailEditViewModel resolved from the service register.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Galnoro.Mobile.Core.ViewModels;
using Galnoro.Mobile.Core.Infraestructure;

namespace Galnoro.Mobile.Core.Views.Shared
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class GroupDetailEditView : ContentView
    {
        public GroupDetailEditView()
        {
            InitializeComponent();
            // Set after InitializeComponent so the newly created bindings resolve against this
            // view model.
            BindingContext = ServiceRegister.Instance.Resolve<GroupDetailEditViewModel>();
        }
    }
}
