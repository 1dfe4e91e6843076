/*
 * Covers groups and their members. It lists and reads groups, pages through members and per-user
 * point detail, invites, patches and removes members, and creates, deletes and edits groups.
 */
using Galnoro.Mobile.Core.Models;
using System.Threading.Tasks;

namespace Galnoro.Mobile.Core.Services
{
    public interface IGroupService
    {
        Task Delete(int id);
        Task<PaginationResponseModel<GroupModel>> GetAll(GroupFilterModel filter);
        Task<GroupModel> GetById(int groupId);
        Task<PaginationResponseModel<GroupUserPointModel>> GetUserPointsDetailByGroupAsync(int groupId, int userId, GroupUserPointFilterModel filter);
        Task<PaginationResponseModel<GroupUserModel>> GetUsersByGroup(int groupId, GroupUserFilterModel filter);
        Task InviteUsersAsync(int groupId, string[] emails);
        /// <summary>
        /// Invites a single email and returns an InsertedModel, whereas InviteUsersAsync above
        /// takes many emails and returns nothing.
        /// </summary>
        Task<InsertedModel> InviteUserAsync(int groupId, string email);
        Task<GroupUserModel> GetGroupUser(int groupId, int userId, bool? includeTeams = default);
        Task PatchGroupUserAsync(GroupUserModel groupUser);
        Task DeleteUserAsync(int groupId, int userId);
        Task UpdateGroupPropertyAsync(int groupId, string propertyName, string value);
        Task InsertAsync(NewGroupModel group);
        /// <summary>
        /// The JsonOption value selects whether the group point is added, replaced or removed.
        /// </summary>
        Task UpdateGroupPointsAsync(int groupId, GroupPointModel groupPoint, JsonOption option);
    }
}
