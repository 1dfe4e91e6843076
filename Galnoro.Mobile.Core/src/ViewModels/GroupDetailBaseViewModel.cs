using Galnoro.Mobile.Core.Models;
using Galnoro.Mobile.Core.Services;

namespace Galnoro.Mobile.Core.ViewModels
{
    /// <summary>
    /// What every tab of a group's detail shares: the group it shows.
    /// </summary>
    public abstract class GroupDetailBaseViewModel : BaseViewModel
    {
        #region Fields
        private GroupModel group;
        #endregion

        #region Constructors
        protected GroupDetailBaseViewModel(IConnectionService connectionService) : base(connectionService)
        {
        }
        #endregion

        #region Properties
        public GroupModel Group
        {
            get => group;
            set => SetValue(ref group, value);
        }
        #endregion
    }
}
