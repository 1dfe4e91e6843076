// Stands in for the game's REST server: bids, leagues, matches, teams, players, rewards, forecasts, trivias and equipments.
using System.Globalization;
using Galnoro.Mobile.Core.Models;
using static Galnoro.Stubs.GameServer.GameServerHost;

namespace Galnoro.Stubs.GameServer
{
    public static class GameRoutes
    {
        public static void Map(WebApplication app, GameState state)
        {
            var api = app.MapGroup("api/v1");

            #region Bids
            api.MapGet("bids", (HttpContext context) =>
            {
                var filter = Query<BidFilterModel>(context);
                var me = Me(context);
                var bids = state.Bids.Where(b => (filter.GroupId == null || b.GroupId == filter.GroupId) && (filter.UserId == null || b.UserId == filter.UserId))
                    .Select(b => (Bid: b, Group: state.Group(b.GroupId)))
                    .Where(b => b.Group.Members.Any(m => m.UserId == me.Id) && state.IsVisible(b.Group, b.Bid, me));
                var ordered = Order(state, bids, filter.OrderByEnum).ToList();
                return Json(GameState.Page(ordered.Select((b, i) => state.ToModel(b.Group, b.Bid, me, i + 1)), filter.Page, filter.PageSize));
            });

            // Every member's bid on one match, to compare.
            api.MapGet("bids/{groupId:int}/matches/{matchId:int}", (HttpContext context, int groupId, int matchId) =>
            {
                var filter = Query<BidFilterModel>(context);
                var group = state.GroupOf(groupId, Me(context));
                var bids = state.Bids.Where(b => b.GroupId == group.Id && b.MatchId == matchId && state.IsVisible(group, b, Me(context)))
                    .Select(b => (Bid: b, Group: group));
                var ordered = Order(state, bids, filter.OrderByEnum).ToList();
                return Json(GameState.Page(ordered.Select((b, i) => state.ToModel(group, b.Bid, Me(context), i + 1)), filter.Page, filter.PageSize));
            });

            api.MapGet("users/{userId:int}/bids/group/{groupId:int}", (HttpContext context, int userId, int groupId) =>
            {
                var group = state.GroupOf(groupId, Me(context));
                var bids = state.Bids.Where(b => b.GroupId == group.Id && b.UserId == userId && state.IsVisible(group, b, Me(context)))
                    .Select(b => state.ToModel(group, b, Me(context))).ToList();
                return Json(GameState.Page(bids, 0, Math.Max(bids.Count, 1)));
            });

            api.MapPost("bids", async (HttpContext context) =>
            {
                var model = await Body<BidModel>(context);
                var group = state.GroupOf(model.Group?.Id ?? 0, Me(context));
                var match = state.MatchesOf(group).FirstOrDefault(m => m.Id == model.LeagueMatch?.Id) ?? throw ApiException.Bad("El partido no hace parte de este grupo");
                state.CheckOpen(group, match);
                if (state.Bids.Any(b => b.GroupId == group.Id && b.UserId == Me(context).Id && b.MatchId == match.Id))
                {
                    throw ApiException.Bad("Ya ingresaste un marcador para este partido");
                }
                var bid = new Bid
                {
                    Id = GameState.NextId(state.Bids, b => b.Id),
                    GroupId = group.Id,
                    UserId = Me(context).Id,
                    MatchId = match.Id,
                    Team1Goals = Goals(model.Team1Goals),
                    Team2Goals = Goals(model.Team2Goals)
                };
                state.Bids.Add(bid);
                return Json(new InsertedModel { Id = bid.Id });
            });

            api.MapPatch("bids/{id:int}", async (HttpContext context, int id) =>
            {
                var bid = state.Bids.FirstOrDefault(b => b.Id == id) ?? throw ApiException.NotFound("El marcador no existe");
                if (bid.UserId != Me(context).Id)
                {
                    throw ApiException.Forbidden("Solo puedes modificar tus propios marcadores");
                }
                state.CheckOpen(state.Group(bid.GroupId), state.Match(bid.MatchId));
                foreach (var operation in await Body<JsonPatchProperty[]>(context))
                {
                    switch (operation.Path?.Trim('/').ToLowerInvariant())
                    {
                        case "team1goals":
                            bid.Team1Goals = Goals(Value<short?>(operation.Value));
                            break;
                        case "team2goals":
                            bid.Team2Goals = Goals(Value<short?>(operation.Value));
                            break;
                        case "winnerteamidondraw":
                            // Penalty winners are not kept: no model of the app reads them.
                            break;
                        default:
                            throw ApiException.Bad($"No se puede modificar {operation.Path}");
                    }
                }
                return Results.NoContent();
            });
            #endregion

            #region Leagues, matches, teams, players, rewards
            api.MapGet("leagues", (HttpContext context) =>
            {
                var filter = Query<LeagueFilterModel>(context);
                var leagues = state.Leagues.Where(l => filter.Active == null || l.Active == filter.Active);
                return Json(GameState.Page(leagues.OrderBy(l => l.DisplayOrder), 0, filter.PageSize));
            });

            api.MapGet("matches", (HttpContext context) =>
            {
                var filter = Query<LeagueMatchFilterModel>(context);
                var matches = state.Matches.Where(m => (filter.LeagueId == null || m.LeagueId == filter.LeagueId)
                    && (filter.Phase == null || m.Phase == filter.Phase)
                    && (filter.FromStartingDate == null || m.StartingDate >= Utc(filter.FromStartingDate.Value))
                    && (string.IsNullOrWhiteSpace(filter.TeamName) || new[] { state.Team(m.Team1Id), state.Team(m.Team2Id) }
                        .Any(t => t != null && (Contains(t.Name, filter.TeamName) || Contains(t.ShortName, filter.TeamName)))));
                matches = matches.OrderBy(m => m.Phase).ThenBy(m => m.Group).ThenBy(m => m.StartingDate);
                return Json(GameState.Page(matches.Select(state.ToModel), filter.Page, filter.PageSize));
            });

            api.MapGet("matches/{id:int}", (int id) => Json(state.ToModel(state.Match(id))));

            api.MapGet("teams", (HttpContext context) =>
            {
                var filter = Query<TeamFilterModel>(context);
                var teams = (filter.LeagueId == null ? state.Teams : state.TeamsOf(filter.LeagueId.Value))
                    .Where(t => string.IsNullOrWhiteSpace(filter.Name) || Contains(t.Name, filter.Name) || Contains(t.ShortName, filter.Name))
                    .OrderBy(t => t.Name);
                return Json(GameState.Page(teams, filter.Page, filter.PageSize));
            });

            api.MapGet("teams/players", (HttpContext context) =>
            {
                var filter = Query<TeamPlayerFilterModel>(context);
                var teams = (filter.LeagueId == null ? state.Teams : state.TeamsOf(filter.LeagueId.Value)).Select(t => t.Id).ToHashSet();
                var players = state.Players.Where(p => teams.Contains(p.TeamId) && (string.IsNullOrWhiteSpace(filter.Name) || Contains(p.Name, filter.Name)))
                    .OrderBy(p => p.Name);
                var models = players.Select(p => new TeamPlayerModel { Id = p.Id, Player = new BaseNamedModel { Id = p.Id, Name = p.Name } });
                return Json(GameState.Page(models, filter.Page, filter.PageSize));
            });

            api.MapGet("rewards", (HttpContext context) =>
            {
                var filter = Query<RewardFilterModel>(context);
                return Json(state.Rewards.Where(r => filter.GroupType == null || r.Key == filter.GroupType).SelectMany(r => r.Value).ToList());
            });
            #endregion

            // A group's table as the user's bids would leave it.
            api.MapGet("forecasts", (HttpContext context) =>
            {
                var filter = Query<ForecastFilterModel>(context);
                var group = state.GroupOf(filter.GroupId, Me(context));
                var matches = state.Matches.Where(m => m.LeagueId == group.LeagueId && m.Phase == 1 && m.Group == filter.Group).ToList();
                var rows = matches.SelectMany(m => new[] { m.Team1Id, m.Team2Id }).Distinct()
                    .ToDictionary(id => id, id => new TeamGroupPointModel { Team = state.Team(id) });
                foreach (var bid in state.Bids.Where(b => b.GroupId == group.Id && b.UserId == Me(context).Id))
                {
                    var match = matches.FirstOrDefault(m => m.Id == bid.MatchId);
                    if (match != null)
                    {
                        AddResult(rows[match.Team1Id], bid.Team1Goals, bid.Team2Goals);
                        AddResult(rows[match.Team2Id], bid.Team2Goals, bid.Team1Goals);
                    }
                }
                var table = rows.Values.OrderByDescending(r => r.Points).ThenByDescending(r => r.GoalsDifference).ThenBy(r => r.Team.Name).ToList();
                table.ForEach(r => r.Position = table.IndexOf(r) + 1);
                return Json(table);
            });

            #region Trivias
            api.MapGet("trivias/active/check", (HttpContext context) =>
            {
                var trivia = Active(state);
                return Json(trivia == null ? null : new ActiveTriviaCheckModel
                {
                    ClosingDate = trivia.ClosingDate,
                    TimeToAnswer = trivia.TimeToAnswer,
                    AlreadySeen = trivia.Seen.Contains(Me(context).Id)
                });
            });

            // Opening the question uses up the user's turn.
            api.MapGet("trivias/active", (HttpContext context) =>
            {
                var trivia = Active(state) ?? throw ApiException.NotFound("No hay una trivia activa");
                trivia.Seen.Add(Me(context).Id);
                return Json(new ActiveTriviaModel { Id = trivia.Id, Question = trivia.Question, Options = trivia.Options });
            });

            api.MapGet("trivias/active/correctAnswer", (HttpContext context) =>
            {
                var trivia = Active(state) ?? throw ApiException.NotFound("No hay una trivia activa");
                if (!trivia.Answers.ContainsKey(Me(context).Id))
                {
                    throw ApiException.Bad("Responde la trivia antes de ver la respuesta correcta");
                }
                var correct = trivia.Options.First(o => o.Id == trivia.CorrectOption);
                return Json(new CorrectAnswerModel { Id = correct.Id, Text = correct.Text, Description = trivia.Description });
            });

            api.MapPost("trivias/{id:int}/answer", async (HttpContext context, int id) =>
            {
                var model = await Body<AnswerTriviaModel>(context);
                var trivia = Active(state);
                if (trivia?.Id != id)
                {
                    throw ApiException.Bad("La trivia ya se cerró");
                }
                if (trivia.Answers.ContainsKey(Me(context).Id))
                {
                    throw ApiException.Bad("Ya respondiste esta trivia");
                }
                if (!trivia.Options.Any(o => o.Id == model.SelectedOption))
                {
                    throw ApiException.Bad("La opción no es válida");
                }
                trivia.Answers[Me(context).Id] = model.SelectedOption;
                trivia.Seen.Add(Me(context).Id);
                return Results.NoContent();
            });
            #endregion

            #region Equipments (EquipmentService, a library call)
            app.MapGet("v1/site/{siteId:int}/catalogs/EQUIPMENTS/items", (int siteId) => Json(state.Equipments.GetValueOrDefault(siteId, new List<CatalogItem>())));

            // Each movement must name an item of the site's catalog.
            app.MapPost("v1/site/{siteId:int}/equipments/movements", async (HttpContext context, int siteId) =>
            {
                var movements = await Body<List<EquipmentMovement>>(context);
                var catalog = state.Equipments.GetValueOrDefault(siteId, new List<CatalogItem>());
                if (movements.Any(m => !catalog.Any(e => e.Id == m.CatalogItemId)))
                {
                    throw ApiException.Bad("El equipo no hace parte del catálogo de este sitio");
                }
                state.EquipmentMovements.TryAdd(siteId, new List<EquipmentMovement>());
                state.EquipmentMovements[siteId].AddRange(movements);
                return Results.NoContent();
            });
            #endregion
        }

        private static Trivia Active(GameState state) => state.Trivias.FirstOrDefault(t => t.StartingDate <= GameState.Now && GameState.Now < t.ClosingDate);

        private static IEnumerable<(Bid Bid, Group Group)> Order(GameState state, IEnumerable<(Bid Bid, Group Group)> bids, OrderByBid order) => order == OrderByBid.Points
            ? bids.OrderByDescending(b => state.Score(b.Group, b.Bid).Points).ThenBy(b => b.Bid.Id)
            : bids.OrderBy(b => b.Bid.Id);

        private static short Goals(short? goals) => goals >= 0 && goals < 100 ? goals.Value : throw ApiException.Bad("Debes ingresar los goles de ambos equipos");

        /// <summary>
        /// Search ignores case and accents: "peru" finds "Perú".
        /// </summary>
        private static bool Contains(string text, string part) => text != null
            && CultureInfo.InvariantCulture.CompareInfo.IndexOf(text, part.Trim(), CompareOptions.IgnoreCase | CompareOptions.IgnoreNonSpace) >= 0;

        private static void AddResult(TeamGroupPointModel row, int goalsFor, int goalsAgainst)
        {
            row.GamesPlayed++;
            row.GoalsDifference += goalsFor - goalsAgainst;
            if (goalsFor > goalsAgainst)
            {
                row.GamesWon++;
                row.Points += 3;
            }
            else if (goalsFor == goalsAgainst)
            {
                row.GamesDraw++;
                row.Points++;
            }
            else
            {
                row.GamesLost++;
            }
        }
    }
}
