namespace Galnoro.Mobile.Core.ViewModels
{
    public class LoginViewModel : BaseViewModel
    {
    }
}
