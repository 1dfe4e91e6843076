/*
 * Keeps a two-way bindable CurrentTab in step with a view model resolved at construction: reads
 * come from the view model, and writes go to both.
 */
using Galnoro.Mobile.Core.Infraestructure;
using Galnoro.Mobile.Core.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Galnoro.Mobile.Core.Views.Shared
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class GroupDetailTabsView : ContentView
    {
		public static readonly BindableProperty CurrentTabProperty = BindableProperty.Create(nameof(CurrentTab), typeof(DetailTabType), typeof(GroupDetailTabsView), DetailTabType.None, BindingMode.TwoWay, propertyChanging: TabPropertyChanging);

		public GroupDetailTabsView()
		{
			InitializeComponent();

			BindingContext = ServiceRegister.Instance.Resolve<GroupDetailTabsViewModel>();
		}

		/// <summary>
		/// Routes a bound value through the CurrentTab setter so the view model receives it too.
		/// </summary>
		private static void TabPropertyChanging(BindableObject bindable, object oldValue, object newValue)
		{
			var element = (GroupDetailTabsView)bindable;
			element.CurrentTab = (DetailTabType)newValue;
		}

		public DetailTabType CurrentTab
		{
			// Casts BindingContext, so replacing it with another type makes this throw.
			get { return ((GroupDetailTabsViewModel)BindingContext).CurrentTab; }
			set
			{
				((GroupDetailTabsViewModel)BindingContext).CurrentTab = value;
				SetValue(CurrentTabProperty, value);
			}
		}
	}
}
