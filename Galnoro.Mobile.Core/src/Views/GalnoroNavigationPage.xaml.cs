/*
 * A navigation page whose compiled XAML markup is loaded by both constructors.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace Galnoro.Mobile.Core.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class GalnoroNavigationPage : NavigationPage
    {
        public GalnoroNavigationPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Hands root to the base class so it becomes the first page on the navigation stack.
        /// </summary>
        public GalnoroNavigationPage(Page root) : base(root)
        {
            InitializeComponent();
        }
    }
}
