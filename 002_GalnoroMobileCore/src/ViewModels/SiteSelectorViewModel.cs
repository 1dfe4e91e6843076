namespace Galnoro.Mobile.Core.ViewModels
{
    public class SiteSelectorViewModel : BaseViewModel
    {
    }
}
