/*
 * Builds the groups list page: it resolves its view model from the service register, then adds the
 * embedded trivia check's view model to that view model's sub-views.
 */
using Galnoro.Mobile.Core.Infraestructure;
using Galnoro.Mobile.Core.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Galnoro.Mobile.Core.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ListGroupsView : ContentPage
    {
        public ListGroupsView()
        {
            // This must run first, because it creates checkTriviaView, which the constructor reads
            // below.
            InitializeComponent();

            this.BindingContext = ServiceRegister.Instance.Resolve<ListGroupsViewModel>();

            //Agrega el check de si existe una trivia activa
            (BindingContext as ListGroupsViewModel).SubViews.Add(checkTriviaView.BindingContext as ValidateActiveTriviaViewModel);
        }
    }
}
