namespace Galnoro.Mobile.Core.ViewModels
{
    public class SelectGroupTypeViewModel : BaseViewModel
    {
    }
}
