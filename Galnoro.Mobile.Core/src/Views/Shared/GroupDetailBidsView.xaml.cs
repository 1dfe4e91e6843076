/*
 * Resolves a view model from the service register, hands it three named elements from this view's
 * markup, and makes it the binding context.
 */
using Galnoro.Mobile.Core.Infraestructure;
using Galnoro.Mobile.Core.ViewModels;
using Xamarin.Forms;

namespace Galnoro.Mobile.Core.Views.Shared
{
    public partial class GroupDetailBidsView : ContentView
    {
        public GroupDetailBidsView()
        {
            InitializeComponent();

            var viewModel = ServiceRegister.Instance.Resolve<GroupDetailBidsViewModel>();
            // These assignments must follow InitializeComponent, which creates the named elements.
            viewModel.StackGroups = this.stackGroups;
            viewModel.StackMatches = this.stackMatches;
            viewModel.StackTodayMatches = this.stackTodayMatches;

            BindingContext = viewModel;
        }
    }
}
