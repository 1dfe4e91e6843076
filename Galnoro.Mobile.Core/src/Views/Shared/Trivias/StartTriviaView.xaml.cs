/*
 * Builds the trivia start page from its markup, then binds it to a view model taken from the
 * service register.
 */
using Galnoro.Mobile.Core.Infraestructure;
using Galnoro.Mobile.Core.ViewModels;
using Xamarin.Forms;

namespace Galnoro.Mobile.Core.Views.Shared.Trivias
{
    public partial class StartTriviaView : ContentPage
    {
        public StartTriviaView()
        {
            InitializeComponent();

            // Setting the context after InitializeComponent lets bindings declared in the markup
            // pick up this view model.
            BindingContext = ServiceRegister.Instance.Resolve<StartTriviaViewModel>();
        }
    }
}
