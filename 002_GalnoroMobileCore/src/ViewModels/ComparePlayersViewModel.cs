namespace Galnoro.Mobile.Core.ViewModels
{
    public class ComparePlayersViewModel : BaseViewModel
    {
    }
}
