/*
 * Code-behind for a page that builds its XAML content and takes its view model from the service
 * register.
 */
using Galnoro.Mobile.Core.Infraestructure;
using Galnoro.Mobile.Core.ViewModels;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Galnoro.Mobile.Core.Views
{
    public partial class BrowserView
    {
        #region Constructors

        public BrowserView()
        {
            InitializeComponent();
            // Set after InitializeComponent, so the XAML-declared bindings resolve against this
            // view model.
            BindingContext = ServiceRegister.Instance.Resolve<BrowserViewModel>();
        }
        #endregion

    }
}
