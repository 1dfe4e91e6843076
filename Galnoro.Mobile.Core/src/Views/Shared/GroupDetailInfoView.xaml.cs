/*
 * Builds its XAML-defined layout in the constructor, then binds that layout to a
 * GroupDetailInfoViewModel obtained from the ServiceRegister's singleton instance.
 */
using Galnoro.Mobile.Core.Infraestructure;
using Galnoro.Mobile.Core.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Galnoro.Mobile.Core.Views.Shared
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class GroupDetailInfoView : ContentView
    {
        public GroupDetailInfoView()
        {
            InitializeComponent();
            // Runs after InitializeComponent, so the controls created from the XAML exist when the
            // resolved view model becomes their binding context.
            BindingContext = ServiceRegister.Instance.Resolve<GroupDetailInfoViewModel>();
        }
    }
}
