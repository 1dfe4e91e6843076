// Stands in for the game's REST server: groups, their members, picks and points.
using System.Globalization;
using Galnoro.Mobile.Core.Infraestructure;
using Galnoro.Mobile.Core.Models;
using static Galnoro.Stubs.GameServer.GameServerHost;

namespace Galnoro.Stubs.GameServer
{
    public static class GroupRoutes
    {
        public static void Map(WebApplication app, GameState state)
        {
            var groups = app.MapGroup("api/v1/groups");

            // The user's groups, newest first; "active" splits running groups from finished ones.
            groups.MapGet("", (HttpContext context) =>
            {
                var filter = Query<GroupFilterModel>(context);
                var me = Me(context);
                var mine = state.Groups.Where(g => g.Members.Any(m => m.UserId == me.Id))
                    .Where(g => filter.Active == null || state.IsActive(g) == filter.Active)
                    .OrderByDescending(g => g.Id)
                    .Select(g => state.ToModel(g, me));
                return Json(GameState.Page(mine, filter.Page, filter.PageSize));
            });

            groups.MapGet("{id:int}", (HttpContext context, int id) => Json(state.ToModel(state.GroupOf(id, Me(context)), Me(context))));

            groups.MapPost("", async (HttpContext context) =>
            {
                var model = await Body<NewGroupModel>(context);
                return Json(Create(state, model, Me(context)));
            });

            groups.MapDelete("{id:int}", (HttpContext context, int id) =>
            {
                var group = state.OwnGroup(id, Me(context));
                state.Groups.Remove(group);
                state.Bids.RemoveAll(b => b.GroupId == group.Id);
                return Results.NoContent();
            });

            groups.MapPatch("{id:int}", async (HttpContext context, int id) =>
            {
                var group = state.OwnGroup(id, Me(context));
                foreach (var operation in await Body<JsonPatchProperty[]>(context))
                {
                    Patch(state, group, operation);
                }
                return Results.NoContent();
            });

            // Ranking; the header tells when (UTC) the last finished match was played.
            groups.MapGet("{id:int}/users", (HttpContext context, int id) =>
            {
                var filter = Query<GroupUserFilterModel>(context);
                var group = state.GroupOf(id, Me(context));
                var ranking = state.Ranking(group).AsEnumerable();
                if (filter.OrderByEnum == OrderByGroupUser.Name)
                {
                    ranking = ranking.OrderBy(r => state.User(r.Member.UserId).Name);
                }
                var lastMatch = state.MatchesOf(group).Where(m => m.Finished).OrderBy(m => m.StartingDate).LastOrDefault();
                if (lastMatch != null)
                {
                    context.Response.Headers[CustomHeaders.LastMatchUpdated] = lastMatch.StartingDate.ToString("yyyy-MM-dd HH:mm", CultureInfo.InvariantCulture);
                }
                return Json(GameState.Page(ranking.Select(r => state.ToModel(group, r, Me(context))), filter.Page, filter.PageSize));
            });

            groups.MapPost("{id:int}/users", async (HttpContext context, int id) =>
            {
                var model = await Body<GroupUserModel>(context);
                var group = state.OwnGroup(id, Me(context));
                return Json(new InsertedModel { Id = state.Invite(group, model.User?.Email) });
            });

            groups.MapGet("{id:int}/users/{userId:int}", (HttpContext context, int id, int userId) =>
            {
                var group = state.GroupOf(id, Me(context));
                var rank = state.Ranking(group).FirstOrDefault(r => r.Member.UserId == userId) ?? throw ApiException.NotFound("El usuario no pertenece al grupo");
                return Json(state.ToModel(group, rank, Me(context)));
            });

            groups.MapPatch("{id:int}/users/{userId:int}", async (HttpContext context, int id, int userId) =>
            {
                var group = state.GroupOf(id, Me(context));
                var member = userId == Me(context).Id ? state.MemberOf(group, userId) : throw ApiException.Forbidden("Solo puedes modificar tus propios premios");
                if (GameState.Now > group.RewardsClosingDate)
                {
                    throw ApiException.Bad("El tiempo límite para ingresar estos datos ya se cumplió");
                }
                foreach (var operation in await Body<JsonPatchProperty[]>(context))
                {
                    Pick(state, group, member, operation);
                }
                return Results.NoContent();
            });

            groups.MapDelete("{id:int}/users/{userId:int}", (HttpContext context, int id, int userId) =>
            {
                var group = state.OwnGroup(id, Me(context));
                var member = userId != group.OwnerId ? state.MemberOf(group, userId) : throw ApiException.Bad("El organizador no puede salir de su grupo");
                group.Members.Remove(member);
                state.Bids.RemoveAll(b => b.GroupId == group.Id && b.UserId == userId);
                return Results.NoContent();
            });

            // The bids that earned points, latest match first.
            groups.MapGet("{id:int}/users/{userId:int}/points", (HttpContext context, int id, int userId) =>
            {
                var filter = Query<GroupUserPointFilterModel>(context);
                var group = state.GroupOf(id, Me(context));
                state.MemberOf(group, userId);
                var points = state.Bids.Where(b => b.GroupId == group.Id && b.UserId == userId)
                    .Select(b => (Bid: b, Match: state.Match(b.MatchId), Score: state.Score(group, b)))
                    .Where(p => p.Score.Points > 0)
                    .OrderByDescending(p => p.Match.StartingDate)
                    .Select(p => new GroupUserPointModel
                    {
                        Description = $"{p.Score.Reason}: {state.Team(p.Match.Team1Id).Name} {p.Match.Team1Goals} - {p.Match.Team2Goals} {state.Team(p.Match.Team2Id).Name} (marcador {p.Bid.Team1Goals}-{p.Bid.Team2Goals})",
                        Points = p.Score.Points
                    });
                return Json(GameState.Page(points, filter.Page, filter.PageSize));
            });
        }

        private static BaseNamedModel Create(GameState state, NewGroupModel model, User owner)
        {
            var name = ValidName(model.Name);
            if (model.GroupType != GroupType.Rounds && model.GroupType != GroupType.Match)
            {
                throw ApiException.Bad("Debes seleccionar la modalidad de juego");
            }
            var league = state.League(model.League?.Id ?? 0);
            if (!league.Active || !league.Opened)
            {
                throw ApiException.Bad("Este torneo todavía no se encuentra activo");
            }
            var minutes = ValidMinutes(model.MinutesBeforeSavingBid);

            var group = new Group
            {
                Id = GameState.NextId(state.Groups, g => g.Id),
                Name = name,
                Description = string.IsNullOrWhiteSpace(model.Description) ? null : model.Description,
                GroupType = model.GroupType.Value,
                LeagueId = league.Id,
                OwnerId = owner.Id,
                ShowBidsBeforeStarting = model.ShowBidsBeforeStarting,
                MinutesBeforeSavingBid = minutes,
                AmmountByPlayer = model.AmmountByPlayer,
                AmmountPrize = model.AmmountPrize,
                Members = { new Member { UserId = owner.Id } }
            };
            if (group.GroupType == GroupType.Match)
            {
                var match = state.Match(model.LeagueMatch?.Id ?? 0);
                if (match.LeagueId != league.Id)
                {
                    throw ApiException.Bad("El partido no pertenece al torneo");
                }
                group.MatchId = match.Id;
                state.CheckOpen(group, match);
            }

            var allowed = state.AllowedRewards(group).ToList();
            foreach (var point in model.Points ?? new List<GroupPointModel>())
            {
                if (point.Reward == null || !allowed.Contains(point.Reward.Id) || point.Points < 0)
                {
                    throw ApiException.Bad("Uno de los premios no es válido para este grupo");
                }
                group.Points[point.Reward.Id] = point.Points;
            }
            if (group.Points.Count == 0)
            {
                throw ApiException.Bad("Debes seleccionar al menos un premio");
            }

            group.StartingDate = state.StartingDateOf(group, GameState.Now);
            group.RewardsClosingDate = model.RewardsClosingDate.HasValue ? Utc(model.RewardsClosingDate.Value) : league.ClosingDate ?? group.StartingDate;
            foreach (var email in (model.Users ?? new List<GroupUserModel>()).Select(u => u.User?.Email).Where(e => !string.Equals(e, owner.Email, StringComparison.OrdinalIgnoreCase)).Distinct(StringComparer.OrdinalIgnoreCase))
            {
                state.Invite(group, email);
            }
            state.Groups.Add(group);
            return new BaseNamedModel { Id = group.Id, Name = group.Name };
        }

        private static string ValidName(string name)
            => name?.Trim().Length >= 5 ? name.Trim() : throw ApiException.Bad("El nombre debe tener al menos 5 letras");

        private static int ValidMinutes(int minutes)
            => minutes >= 10 ? minutes : throw ApiException.Bad("El tiempo para ingresar marcadores no puede ser menor a 10 minutos antes");

        private static void Patch(GameState state, Group group, JsonPatchProperty operation)
        {
            switch (operation.Path?.Trim('/').ToLowerInvariant())
            {
                case "name":
                    group.Name = ValidName(Value<string>(operation.Value));
                    break;
                case "description":
                    var description = Value<string>(operation.Value);
                    group.Description = string.IsNullOrWhiteSpace(description) ? null
                        : description.Trim().Length >= 10 ? description : throw ApiException.Bad("La descripción debe tener al menos 10 letras");
                    break;
                case "showbidsbeforestarting":
                    group.ShowBidsBeforeStarting = Value<bool>(operation.Value);
                    break;
                case "minutesbeforesavingbid":
                    group.MinutesBeforeSavingBid = ValidMinutes(Value<int>(operation.Value));
                    break;
                case "rewardsclosingdate":
                    if (group.RewardsDateChanges >= GameState.MaxRewardsDateChanges)
                    {
                        throw ApiException.Bad($"La fecha límite del podium solo se puede cambiar {GameState.MaxRewardsDateChanges} veces", "MaxLimitChangesRewardsDate");
                    }
                    group.RewardsClosingDate = Date(operation.Value);
                    group.RewardsDateChanges++;
                    break;
                case "points":
                    if (GameState.Now > group.StartingDate)
                    {
                        throw ApiException.Bad("Los puntos solo se pueden cambiar antes de que el grupo inicie");
                    }
                    var point = Value<GroupPointModel>(operation.Value);
                    var rewardId = point?.Reward?.Id ?? 0;
                    if (!state.AllowedRewards(group).Contains(rewardId))
                    {
                        throw ApiException.Bad("El premio no es válido para este grupo");
                    }
                    if (operation.Op == JsonOption.remove)
                    {
                        group.Points.Remove(rewardId);
                    }
                    else
                    {
                        group.Points[rewardId] = point.Points >= 0 ? point.Points : throw ApiException.Bad("Los puntos no pueden ser negativos");
                    }
                    break;
                default:
                    throw ApiException.Bad($"No se puede modificar {operation.Path}");
            }
        }

        private static readonly Dictionary<string, Action<Member, int?>> picks = new Dictionary<string, Action<Member, int?>>
        {
            ["scorerid"] = (m, id) => m.ScorerId = id,
            ["assistantid"] = (m, id) => m.AssistantId = id,
            ["bestplayerid"] = (m, id) => m.BestPlayerId = id,
            ["bestgoalkeeperid"] = (m, id) => m.BestGoalKeeperId = id,
            ["championteamid"] = (m, id) => m.ChampionTeamId = id,
            ["secondteamid"] = (m, id) => m.SecondTeamId = id,
            ["thirdteamid"] = (m, id) => m.ThirdTeamId = id,
            ["lessgoalsconcededteamid"] = (m, id) => m.LessGoalsConcededTeamId = id
        };

        /// <summary>
        /// One award pick: a player id or a team id of the group's league, or null to clear it.
        /// </summary>
        private static void Pick(GameState state, Group group, Member member, JsonPatchProperty operation)
        {
            var id = Value<int?>(operation.Value);
            var path = operation.Path?.Trim('/').ToLowerInvariant() ?? string.Empty;
            if (!picks.TryGetValue(path, out var set))
            {
                throw ApiException.Bad($"No se puede modificar {operation.Path}");
            }
            var isTeam = path.EndsWith("teamid");
            var valid = id == null || (isTeam
                ? state.TeamsOf(group.LeagueId).Any(t => t.Id == id)
                : state.Players.Any(p => p.Id == id && state.TeamsOf(group.LeagueId).Any(t => t.Id == p.TeamId)));
            if (!valid)
            {
                throw ApiException.Bad(isTeam ? "El equipo no juega este torneo" : "El jugador no juega este torneo");
            }
            set(member, id);
        }
    }
}
