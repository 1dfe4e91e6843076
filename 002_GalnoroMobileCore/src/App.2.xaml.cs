using Galnoro.Mobile.Core.Infraestructure;
using Galnoro.Mobile.Core.ViewModels;
using Galnoro.Mobile.Core.Views;

using Xamarin.Forms;

namespace Galnoro.Mobile.Core
{
    public partial class App : Application
    {
        #region Constructors

        public App()
        {
            // Must run first, so the app's XAML is loaded before SetMainPage runs.
            InitializeComponent();

            SetMainPage();
        }

        #endregion
    }
}
