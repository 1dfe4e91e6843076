/*
 * Builds the new-group page from its compiled XAML and binds it to a view model resolved from the
 * shared service register.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Galnoro.Mobile.Core.Infraestructure;
using Galnoro.Mobile.Core.ViewModels;

namespace Galnoro.Mobile.Core.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NewGroupView : ContentPage
    {
        public NewGroupView()
        {
            InitializeComponent();
            // The register decides how the view model and its dependencies are built, so this page
            // never constructs one itself.
            this.BindingContext = ServiceRegister.Instance.Resolve<NewGroupViewModel>();
        }
    }
}
