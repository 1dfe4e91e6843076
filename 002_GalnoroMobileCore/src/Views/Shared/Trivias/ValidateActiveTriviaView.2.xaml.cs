using Galnoro.Mobile.Core.Infraestructure;
using Galnoro.Mobile.Core.ViewModels;
using Xamarin.Forms;

namespace Galnoro.Mobile.Core.Views.Shared.Trivias
{
    public partial class ValidateActiveTriviaView : ContentView
    {
        public ValidateActiveTriviaView()
        {
            InitializeComponent();
            // IsVisible, StartCommand and LeftTime in the XAML bind to this resolved view model.
            this.BindingContext = ServiceRegister.Instance.Resolve<ValidateActiveTriviaViewModel>();
        }
    }
}
