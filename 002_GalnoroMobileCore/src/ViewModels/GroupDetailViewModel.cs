namespace Galnoro.Mobile.Core.ViewModels
{
    public class GroupDetailViewModel : BaseViewModel
    {
    }
}
