/*
 * A Xamarin.Forms view that resolves its own BidViewModel at construction and exposes the model's
 * Match, Bid and Group as plain properties, so a host page can pass data in code rather than
 * through bindings.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Galnoro.Mobile.Core.ViewModels;
using Galnoro.Mobile.Core.Infraestructure;
using Galnoro.Mobile.Core.Models;
using Galnoro.Mobile.Core.Controls;

namespace Galnoro.Mobile.Core.Views.Shared
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BidView : ContentView
	{
        public BidView ()
		{
			InitializeComponent ();

            // Assigned after InitializeComponent, so the XAML bindings are re-evaluated against
            // the resolved view model.
            BindingContext = ServiceRegister.Instance.Resolve<BidViewModel>();
        }

        public LeagueMatchModel Match
        {
            get
            {
                // If BindingContext is replaced by a non-BidViewModel object, the "as" cast yields
                // null and this access throws NullReferenceException; the same holds for every
                // accessor here.
                return (this.BindingContext as BidViewModel).Match;
            }
            set
            {
                (this.BindingContext as BidViewModel).Match = value;
            }
        }

        public BidModel Bid
        {
            get
            {
                return (this.BindingContext as BidViewModel).Bid;
            }
            set
            {
                (this.BindingContext as BidViewModel).Bid = value;
            }
        }

        public GroupModel Group
        {
            get
            {
                return (this.BindingContext as BidViewModel).Group;
            }
            set
            {
                (this.BindingContext as BidViewModel).Group = value;
            }
        }
    }
}
