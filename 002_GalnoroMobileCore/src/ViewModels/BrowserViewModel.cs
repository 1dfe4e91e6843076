namespace Galnoro.Mobile.Core.ViewModels
{
    public class BrowserViewModel : BaseViewModel
    {
    }
}
