using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Galnoro.Mobile.Core.Views.Shared.Trivias
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ValidateActiveTriviaView : ContentView
    {
        /// <summary>
        /// ListGroupsView reads this view's BindingContext as its trivia view model right after
        /// construction.
        /// </summary>
        public ValidateActiveTriviaView()
        {
            InitializeComponent();
        }
    }
}
