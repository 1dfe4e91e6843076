namespace Galnoro.Mobile.Core.ViewModels
{
    public class MenuViewModel : BaseViewModel
    {
    }
}
