namespace Galnoro.Mobile.Core.ViewModels
{
    public class NewGroupViewModel : BaseViewModel
    {
    }
}
