namespace Galnoro.Mobile.Core.ViewModels
{
    public class CompareBidViewModel : BaseViewModel
    {
    }
}
