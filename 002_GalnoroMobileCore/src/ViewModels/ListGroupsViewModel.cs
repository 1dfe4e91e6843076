namespace Galnoro.Mobile.Core.ViewModels
{
    public class ListGroupsViewModel : BaseViewModel
    {
    }
}
