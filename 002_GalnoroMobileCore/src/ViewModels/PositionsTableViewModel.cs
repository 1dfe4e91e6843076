namespace Galnoro.Mobile.Core.ViewModels
{
    public class PositionsTableViewModel : BaseViewModel
    {
    }
}
