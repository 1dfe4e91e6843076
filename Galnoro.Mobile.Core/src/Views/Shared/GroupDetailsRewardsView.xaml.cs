/*
 * Code-behind for a shared view that builds its controls from XAML, then binds them to a view
 * model resolved from the service register.
 */
using Galnoro.Mobile.Core.Infraestructure;
using Galnoro.Mobile.Core.ViewModels;

using Xamarin.Forms;

namespace Galnoro.Mobile.Core.Views.Shared
{
    public partial class GroupDetailsRewardsView : ContentView
    {
        public GroupDetailsRewardsView()
        {
            InitializeComponent();
            // Setting the context explicitly means this view ignores any binding context its
            // parent page would otherwise pass down.
            this.BindingContext = ServiceRegister.Instance.Resolve<GroupDetailsRewardsViewModel>();
        }
    }
}
