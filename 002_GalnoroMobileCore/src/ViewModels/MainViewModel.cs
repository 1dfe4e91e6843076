namespace Galnoro.Mobile.Core.ViewModels
{
    public class MainViewModel : BaseViewModel
    {
    }
}
