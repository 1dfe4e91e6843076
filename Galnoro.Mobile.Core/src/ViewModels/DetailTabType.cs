/*
 * Lists the tabs of a detail view; Info and None implicitly take 3 and 4.
 */
namespace Galnoro.Mobile.Core.ViewModels
{
    public enum DetailTabType
    {
        Bids = 0,
        Users = 1,
        Rewards = 2,
        Info,
        None
    }
}
