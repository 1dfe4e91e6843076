/*
 * Content view that builds its XAML layout, then binds it to a SetDetailsViewModel resolved from
 * the shared service register.
 */
using Xamarin.Forms;
using Galnoro.Mobile.Core.Infraestructure;
using Galnoro.Mobile.Core.ViewModels;

namespace Galnoro.Mobile.Core.Views.Shared.NewGroup
{
    public partial class SetDetailsView : ContentView
    {
        public SetDetailsView()
        {
            InitializeComponent();
            this.BindingContext = ServiceRegister.Instance.Resolve<SetDetailsViewModel>();
        }
    }
}
