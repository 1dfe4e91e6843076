/*
 * Reusable view for the active-trivia check: after loading its XAML, it resolves its view model
 * from the service register, and containing pages then read it from BindingContext.
 */
using Galnoro.Mobile.Core.Infraestructure;
using Galnoro.Mobile.Core.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Galnoro.Mobile.Core.Views.Shared.Trivias
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ValidateActiveTriviaView : ContentView
    {
        public ValidateActiveTriviaView()
        {
            InitializeComponent();
            this.BindingContext = ServiceRegister.Instance.Resolve<ValidateActiveTriviaViewModel>();
        }
    }
}
