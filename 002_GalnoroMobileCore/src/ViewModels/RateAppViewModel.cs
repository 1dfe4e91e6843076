namespace Galnoro.Mobile.Core.ViewModels
{
    public class RateAppViewModel : BaseViewModel
    {
    }
}
