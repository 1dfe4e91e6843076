/*
 * Wraps the groups endpoints of the REST API. Each method builds a URL under the groups base path,
 * such as groups/{groupId}/users/{userId}/, and hands it to the injected repository along with any
 * filter or body; the repository does the HTTP work. The class holds no state besides the
 * repository, so its calls need no particular order. Edits to a group or a group member are sent
 * as JSON Patch arrays of operations, not as whole objects.
 */
using Galnoro.Mobile.Core.Infraestructure;
using Galnoro.Mobile.Core.Models;
using System.Threading.Tasks;

namespace Galnoro.Mobile.Core.Services
{
    public class GroupService : IGroupService
    {
        readonly IRepository repository;
        /// <summary>
        /// Recomputed on each read from the shared API base. Ids are appended straight after
        /// "groups/", so Delete(5) targets groups/5.
        /// </summary>
        private string BaseApiUrl { get => $"{Galnoro.Mobile.Core.Constants.ApiConstants.BaseApiUrl}groups/"; }

        public GroupService(IRepository repository)
        {
            this.repository = repository;
        }
        /// <summary>
        /// The URL built here has no trailing slash, unlike the member URLs further down.
        /// </summary>
        public async Task Delete(int id)
        {
            await repository.DeleteAsync(BaseApiUrl + id);
        }

        public async Task DeleteUserAsync(int groupId, int userId)
        {
            string url = $"{BaseApiUrl}{groupId}/users/{userId}/";
            await repository.DeleteAsync(url);
        }

        public async Task<PaginationResponseModel<GroupModel>> GetAll(GroupFilterModel filter)
        {
            return await repository.GetAsync<PaginationResponseModel<GroupModel>, GroupFilterModel>(BaseApiUrl, filter);
        }

        public async Task<GroupModel> GetById(int groupId)
        {
            string url = $"{BaseApiUrl}{groupId}";
            return await repository.GetAsync<GroupModel>(url);
        }

        /// <summary>
        /// Only an explicit true adds the includeTeams query. Null and false both send the same URL
        /// without it.
        /// </summary>
        public async Task<GroupUserModel> GetGroupUser(int groupId, int userId, bool? includeTeams = null)
        {
            string url = $"{BaseApiUrl}{groupId}/users/{userId}/";
            if (includeTeams == true)
            {
                url += "?includeTeams=true";
            }

            return await repository.GetAsync<GroupUserModel>(url);
        }

        public async Task<PaginationResponseModel<GroupUserPointModel>> GetUserPointsDetailByGroupAsync(int groupId, int userId, GroupUserPointFilterModel filter)
        {
            string url = $"{BaseApiUrl}{groupId}/users/{userId}/points/";
            return await repository.GetAsync<PaginationResponseModel<GroupUserPointModel>, GroupUserPointFilterModel>(url, filter);
        }

        /// <summary>
        /// Uses the overload that also returns headers, so the LastMatchUpdated response header can
        /// be carried on the page model's AdditionalData. When that header is absent,
        /// AdditionalData is left as it came back in the body.
        /// </summary>
        public async Task<PaginationResponseModel<GroupUserModel>> GetUsersByGroup(int groupId, GroupUserFilterModel filter)
        {
            string url = $"{BaseApiUrl}{groupId}/users/";
            var result = await repository.GetAsyncWithHeaders<PaginationResponseModel<GroupUserModel>, GroupUserFilterModel>(url, filter);
            var response = result.Item1;
            if (result.Item2.TryGetValue(CustomHeaders.LastMatchUpdated, out string lastMatchUpdated))
            {
                response.AdditionalData = lastMatchUpdated;
            }
            return response;
        }

        /// <summary>
        /// Posts a GroupUserModel that holds only the group id and the e-mail, and passes the
        /// returned InsertedModel back unchanged.
        /// </summary>
        public async Task<InsertedModel> InviteUserAsync(int groupId, string email)
        {
            string url = $"{BaseApiUrl}{groupId}/users/";
            return await repository.PostAsync<InsertedModel, GroupUserModel>(url, new GroupUserModel
            {
                Group = new GroupModel { Id = groupId },
                User = new UserModel { Email = email }
            });
        }

        /// <summary>
        /// Invitations go out one at a time in array order, each awaited before the next. If one
        /// throws, the later ones are not sent and the earlier ones remain sent. An empty array
        /// sends nothing.
        /// </summary>
        public async Task InviteUsersAsync(int groupId, string[] emails)
        {
            foreach (var email in emails)
            {
                await InviteUserAsync(groupId, email);
            }
        }

        /// <summary>
        /// groupUser.Group and groupUser.User must be non-null, since their Ids form the URL. Each
        /// pick is sent as a replace with the picked entity's Id, or with null when that pick is
        /// unset.
        /// </summary>
        public async Task PatchGroupUserAsync(GroupUserModel groupUser)
        {
            string groupUserUrl = $"{BaseApiUrl}{groupUser.Group.Id}/users/{groupUser.User.Id}/";

            var jsonPatch = new[] {
                new JsonPatchProperty { Op = JsonOption.replace, Path = "/scorerId", Value = groupUser.Scorer?.Id },
                new JsonPatchProperty { Op = JsonOption.replace, Path = "/bestGoalKeeperId", Value = groupUser.BestGoalKeeper?.Id },
                new JsonPatchProperty { Op = JsonOption.replace, Path = "/assistantId", Value = groupUser.Assistant?.Id },
                new JsonPatchProperty { Op = JsonOption.replace, Path = "/bestPlayerId", Value = groupUser.BestPlayer?.Id },
                new JsonPatchProperty { Op = JsonOption.replace, Path = "/scorerId", Value = groupUser.Scorer?.Id },
                new JsonPatchProperty { Op = JsonOption.replace, Path = "/lessGoalsConcededTeamId", Value = groupUser.LessGoalsConcededTeam?.Id },
                new JsonPatchProperty { Op = JsonOption.replace, Path = "/championTeamId", Value = groupUser.ChampionTeam?.Id },
                new JsonPatchProperty { Op = JsonOption.replace, Path = "/secondTeamId", Value = groupUser.SecondTeam?.Id },
                new JsonPatchProperty { Op = JsonOption.replace, Path = "/thirdTeamId", Value = groupUser.ThirdTeam?.Id }
            };
            await repository.PatchAsync(groupUserUrl, jsonPatch);
        }

        /// <summary>
        /// Only Id is read from the response, and it is written back onto the caller's model. After
        /// awaiting, the caller's own object therefore carries the new id.
        /// </summary>
        public async Task InsertAsync(NewGroupModel group)
        {
            var insertedModel = await repository.PostAsync<BaseNamedModel, NewGroupModel>(BaseApiUrl, group);
            group.Id = insertedModel.Id;
        }

        /// <summary>
        /// propertyName becomes the patch path with a leading slash. For example, ("name",
        /// "Friends") replaces /name with "Friends". The value is always sent as a string.
        /// </summary>
        public async Task UpdateGroupPropertyAsync(int groupId, string propertyName, string value)
        {
            string url = $"{BaseApiUrl}{groupId}/";

            var jsonPatch = new[] {
                new JsonPatchProperty { Op = JsonOption.replace, Path = "/" + propertyName, Value = value }
            };
            await repository.PatchAsync(url, jsonPatch);
        }

        /// <summary>
        /// The operation comes from the caller, unlike the other patches here, which always use
        /// replace. The whole GroupPointModel is sent as the value at /points.
        /// </summary>
        public async Task UpdateGroupPointsAsync(int groupId, GroupPointModel groupPoint, JsonOption option)
        {
            string url = $"{BaseApiUrl}{groupId}/";

            var jsonPatch = new[] {
                new JsonPatchProperty { Op = option, Path = "/points", Value = groupPoint }
            };

            await repository.PatchAsync(url, jsonPatch);
        }
    }
}
