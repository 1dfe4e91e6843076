/*
 * Page that builds its XAML layout, then binds it to a PositionsTableViewModel resolved from the
 * service register.
 */
using Galnoro.Mobile.Core.Infraestructure;
using Galnoro.Mobile.Core.ViewModels;
using Xamarin.Forms;

namespace Galnoro.Mobile.Core.Views.Shared
{
    public partial class PositionsTableView : ContentPage
    {
        public PositionsTableView()
        {
            InitializeComponent();
            // Set after InitializeComponent, so the XAML-created child elements already exist and
            // inherit this context.
            this.BindingContext = ServiceRegister.Instance.Resolve<PositionsTableViewModel>();
        }
    }
}
