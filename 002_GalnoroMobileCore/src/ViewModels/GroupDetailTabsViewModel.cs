namespace Galnoro.Mobile.Core.ViewModels
{
    public class GroupDetailTabsViewModel : BaseViewModel
    {
        public DetailTabType CurrentTab { get; set; }
    }
}
