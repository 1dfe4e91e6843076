using Xamarin.Forms;

namespace Galnoro.Mobile.Core.Views.Shared.Trivias
{
    public partial class AnswerTriviaView : ContentPage
    {
        /// <summary>
        /// Every XAML binding on this page, including both step panels and all commands, reads from
        /// the resolved view model.
        /// </summary>
        public AnswerTriviaView()
        {
            // Initialize ui components
            InitializeComponent();

            // Create an instance of the view model
            BindingContext = Infraestructure.ServiceRegister.Instance.Resolve<ViewModels.AnswerTriviaViewModel>();
        }
    }
}
