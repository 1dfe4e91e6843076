namespace Galnoro.Mobile.Core.ViewModels
{
    public class HelpCarouselViewModel : BaseViewModel
    {
    }
}
