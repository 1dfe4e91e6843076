/*
 * Content view that loads its XAML layout and binds it to a view model resolved from the service
 * registry.
 */
using Xamarin.Forms;

using Galnoro.Mobile.Core.Infraestructure;
using Galnoro.Mobile.Core.ViewModels;

namespace Galnoro.Mobile.Core.Views.Shared.NewGroup
{
    public partial class SelectGroupTypeView : ContentView
    {
        /// <summary>
        /// Constructor por defecto
        /// </summary>
        public SelectGroupTypeView()
        {
            InitializeComponent();
            // Runs after InitializeComponent, so the controls it creates inherit this binding
            // context.
            this.BindingContext = ServiceRegister.Instance.Resolve<SelectGroupTypeViewModel>();
        }
    }
}
