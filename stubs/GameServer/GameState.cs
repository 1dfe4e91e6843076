// Stands in for the game's REST server: the seed data and the in-memory state that it answers from.
using Galnoro.Mobile.Core.Models;
using Galnoro.Mobile.Core.Services.Extensions;
using Newtonsoft.Json;

namespace Galnoro.Stubs.GameServer
{
    /// <summary>
    /// A refused request: its status and the error body (code, message) sent back.
    /// </summary>
    public class ApiException : Exception
    {
        public ApiException(int status, string code, string message) : base(message)
        {
            Status = status;
            Code = code;
        }

        public int Status { get; }

        public string Code { get; }

        public static ApiException Bad(string message, string code = "BadRequest") => new ApiException(400, code, message);

        public static ApiException Forbidden(string message) => new ApiException(403, "Forbidden", message);

        public static ApiException NotFound(string message) => new ApiException(404, "NotFound", message);
    }

    public class User
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string Email { get; set; }
        public string Password { get; set; }
        public Guid? DeviceId { get; set; }
        /// <summary>
        /// Paths of the sites the account is registered on, relative to this server ("" is its root).
        /// </summary>
        public List<string> Sites { get; set; } = new List<string>();
    }

    public class Match
    {
        public int Id { get; set; }
        public int LeagueId { get; set; }
        public int? Team1Id { get; set; }
        public int? Team2Id { get; set; }
        public string Group { get; set; }
        public byte Matchday { get; set; }
        public short Phase { get; set; }
        public double StartsInHours { get; set; }
        public short? Team1Goals { get; set; }
        public short? Team2Goals { get; set; }
        [JsonIgnore]
        public DateTime StartingDate { get; set; }
        public bool Finished => Team1Goals.HasValue && Team2Goals.HasValue;
    }

    public class Player
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public int TeamId { get; set; }
    }

    public class Member
    {
        public int UserId { get; set; }
        public int? ScorerId { get; set; }
        public int? AssistantId { get; set; }
        public int? BestPlayerId { get; set; }
        public int? BestGoalKeeperId { get; set; }
        public int? ChampionTeamId { get; set; }
        public int? SecondTeamId { get; set; }
        public int? ThirdTeamId { get; set; }
        public int? LessGoalsConcededTeamId { get; set; }
    }

    public class Group
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public GroupType GroupType { get; set; }
        public int LeagueId { get; set; }
        public int? MatchId { get; set; }
        public int OwnerId { get; set; }
        public double CreatedInDays { get; set; }
        public double RewardsClosesInHours { get; set; }
        public bool ShowBidsBeforeStarting { get; set; }
        public int MinutesBeforeSavingBid { get; set; }
        public decimal AmmountByPlayer { get; set; }
        public decimal AmmountPrize { get; set; }
        /// <summary>
        /// The points table: reward id to points.
        /// </summary>
        public Dictionary<int, int> Points { get; set; } = new Dictionary<int, int>();
        public List<Member> Members { get; set; } = new List<Member>();
        /// <summary>
        /// Invited e-mails with no account yet; they join when that account is created.
        /// </summary>
        public List<string> Invited { get; set; } = new List<string>();
        public DateTime StartingDate { get; set; }
        public DateTime RewardsClosingDate { get; set; }
        public int RewardsDateChanges { get; set; }
    }

    public class Bid
    {
        public int Id { get; set; }
        public int GroupId { get; set; }
        public int UserId { get; set; }
        public int MatchId { get; set; }
        public short Team1Goals { get; set; }
        public short Team2Goals { get; set; }
    }

    public class Trivia
    {
        public int Id { get; set; }
        public string Question { get; set; }
        public List<TriviaOptionModel> Options { get; set; }
        public int CorrectOption { get; set; }
        public string Description { get; set; }
        public double StartsInMinutes { get; set; }
        public double EndsInMinutes { get; set; }
        public int TimeToAnswer { get; set; }
        public DateTime StartingDate { get; set; }
        public DateTime ClosingDate { get; set; }
        public HashSet<int> Seen { get; set; } = new HashSet<int>();
        public Dictionary<int, int> Answers { get; set; } = new Dictionary<int, int>();
    }

    public record Rank(Member Member, int Points, int Position);

    public class GameState
    {
        public const int MaxRewardsDateChanges = 3;

        public List<User> Users { get; set; }
        public List<LeagueModel> Leagues { get; set; }
        public List<TeamModel> Teams { get; set; }
        public List<Player> Players { get; set; }
        public List<Match> Matches { get; set; }
        public Dictionary<GroupType, List<RewardModel>> Rewards { get; set; }
        public List<Group> Groups { get; set; }
        public List<Bid> Bids { get; set; }
        public List<Trivia> Trivias { get; set; }
        /// <summary>
        /// Each site id's equipment catalog, and the movements posted for each site.
        /// </summary>
        public Dictionary<int, List<CatalogItem>> Equipments { get; set; }
        public Dictionary<int, List<EquipmentMovement>> EquipmentMovements { get; } = new Dictionary<int, List<EquipmentMovement>>();
        /// <summary>
        /// Issued bearer tokens and their user ids.
        /// </summary>
        public Dictionary<string, int> Tokens { get; } = new Dictionary<string, int>();

        public static DateTime Now => DateTime.UtcNow;

        /// <summary>
        /// Reads the seed and turns its offsets into dates relative to now, so each start is fresh.
        /// </summary>
        public static GameState Load(string seedPath)
        {
            var state = JsonConvert.DeserializeObject<GameState>(File.ReadAllText(seedPath));
            var start = Now;
            foreach (var match in state.Matches)
            {
                match.StartingDate = start.AddHours(match.StartsInHours);
            }
            foreach (var league in state.Leagues)
            {
                var dates = state.Matches.Where(m => m.LeagueId == league.Id).Select(m => m.StartingDate).ToList();
                league.StartingDate = dates.Count > 0 ? dates.Min() : null;
                league.ClosingDate = dates.Count > 0 ? dates.Max().AddHours(2) : null;
            }
            foreach (var group in state.Groups)
            {
                group.StartingDate = state.StartingDateOf(group, start.AddDays(group.CreatedInDays));
                group.RewardsClosingDate = start.AddHours(group.RewardsClosesInHours);
            }
            foreach (var trivia in state.Trivias)
            {
                trivia.StartingDate = start.AddMinutes(trivia.StartsInMinutes);
                trivia.ClosingDate = start.AddMinutes(trivia.EndsInMinutes);
            }
            return state;
        }

        public static int NextId<T>(IEnumerable<T> items, Func<T, int> id) => items.Select(id).DefaultIfEmpty(0).Max() + 1;

        /// <summary>
        /// A one-match group starts with its match; a tournament group with the first match after its creation.
        /// </summary>
        public DateTime StartingDateOf(Group group, DateTime created)
        {
            if (group.MatchId.HasValue)
            {
                return Match(group.MatchId.Value).StartingDate;
            }
            var next = Matches.Where(m => m.LeagueId == group.LeagueId && m.StartingDate > created).Select(m => m.StartingDate);
            return next.Any() ? next.Min() : created;
        }

        #region Lookups
        public User User(int id) => Users.FirstOrDefault(u => u.Id == id) ?? throw ApiException.NotFound("El usuario no existe");

        public User UserByEmail(string email) => Users.FirstOrDefault(u => string.Equals(u.Email, email?.Trim(), StringComparison.OrdinalIgnoreCase));

        public LeagueModel League(int id) => Leagues.FirstOrDefault(l => l.Id == id) ?? throw ApiException.NotFound("El torneo no existe");

        public Match Match(int id) => Matches.FirstOrDefault(m => m.Id == id) ?? throw ApiException.NotFound("El partido no existe");

        public TeamModel Team(int? id) => Teams.FirstOrDefault(t => t.Id == id);

        public RewardModel Reward(int id) => Rewards.Values.SelectMany(r => r).FirstOrDefault(r => r.Id == id);

        public IEnumerable<TeamModel> TeamsOf(int leagueId)
        {
            var ids = Matches.Where(m => m.LeagueId == leagueId).SelectMany(m => new[] { m.Team1Id, m.Team2Id }).ToHashSet();
            return Teams.Where(t => ids.Contains(t.Id));
        }

        public Group Group(int id) => Groups.FirstOrDefault(g => g.Id == id) ?? throw ApiException.NotFound("El grupo no existe");

        /// <summary>
        /// The group, if the user plays in it.
        /// </summary>
        public Group GroupOf(int id, User user)
        {
            var group = Group(id);
            return group.Members.Any(m => m.UserId == user.Id) ? group : throw ApiException.Forbidden("No perteneces a este grupo");
        }

        /// <summary>
        /// The group, if the user organizes it.
        /// </summary>
        public Group OwnGroup(int id, User user)
        {
            var group = GroupOf(id, user);
            return group.OwnerId == user.Id ? group : throw ApiException.Forbidden("Solo el organizador puede modificar el grupo");
        }

        public Member MemberOf(Group group, int userId) => group.Members.FirstOrDefault(m => m.UserId == userId) ?? throw ApiException.NotFound("El usuario no pertenece al grupo");

        public IEnumerable<Match> MatchesOf(Group group) => group.MatchId.HasValue
            ? Matches.Where(m => m.Id == group.MatchId)
            : Matches.Where(m => m.LeagueId == group.LeagueId);

        public IEnumerable<int> AllowedRewards(Group group) => League(group.LeagueId).Rewards.Split(';').Select(int.Parse)
            .Intersect(Rewards.GetValueOrDefault(group.GroupType, new List<RewardModel>()).Select(r => r.Id));
        #endregion

        #region Rules
        public bool IsActive(Group group) => group.MatchId.HasValue
            ? !Match(group.MatchId.Value).Finished
            : (League(group.LeagueId).ClosingDate ?? DateTime.MaxValue) > Now;

        public bool IsOpen(Group group, Match match) => match.Team1Id.HasValue && match.Team2Id.HasValue
            && Now < match.StartingDate.AddMinutes(-group.MinutesBeforeSavingBid);

        public void CheckOpen(Group group, Match match)
        {
            if (!match.Team1Id.HasValue || !match.Team2Id.HasValue)
            {
                throw ApiException.Bad("Este partido aún no tiene equipos definidos");
            }
            if (!IsOpen(group, match))
            {
                throw ApiException.Bad($"El tiempo para ingresar el marcador de este partido terminó {group.MinutesBeforeSavingBid} minutos antes de su inicio", "BidClosed");
            }
        }

        /// <summary>
        /// Others' bids show once the match has started, or before if the group allows it.
        /// </summary>
        public bool IsVisible(Group group, Bid bid, User viewer) => bid.UserId == viewer.Id || group.ShowBidsBeforeStarting
            || Match(bid.MatchId).StartingDate <= Now;

        public int PointsFor(Group group, RewardType type) => group.Points.Where(p => Reward(p.Key)?.RewardType == type).Sum(p => p.Value);

        /// <summary>
        /// Exact score earns the group's points for an exact result; otherwise the right winner (or draw) earns the winner's points.
        /// </summary>
        public (int Points, string Reason) Score(Group group, Bid bid)
        {
            var match = Match(bid.MatchId);
            if (!match.Finished)
            {
                return (0, null);
            }
            var exact = PointsFor(group, RewardType.Equals);
            if (bid.Team1Goals == match.Team1Goals && bid.Team2Goals == match.Team2Goals && exact > 0)
            {
                return (exact, "Marcador exacto");
            }
            if (Math.Sign(bid.Team1Goals - bid.Team2Goals) == Math.Sign(match.Team1Goals.Value - match.Team2Goals.Value))
            {
                return (PointsFor(group, RewardType.Winner), "Resultado acertado");
            }
            return (0, null);
        }

        public int PointsOf(Group group, int userId) => Bids.Where(b => b.GroupId == group.Id && b.UserId == userId).Sum(b => Score(group, b).Points);

        /// <summary>
        /// Members by points; equal points share a position.
        /// </summary>
        public List<Rank> Ranking(Group group)
        {
            var points = group.Members.Select(m => (Member: m, Points: PointsOf(group, m.UserId))).ToList();
            return points.Select(p => new Rank(p.Member, p.Points, 1 + points.Count(o => o.Points > p.Points)))
                .OrderBy(r => r.Position).ThenBy(r => User(r.Member.UserId).Name).ToList();
        }

        /// <summary>
        /// Adds the e-mail's account to the group, or keeps the invitation until that account exists. Gives the user id, 0 if pending.
        /// </summary>
        public int Invite(Group group, string email)
        {
            if (!email.IsValidEmail())
            {
                throw ApiException.Bad($"El correo {email} no es válido");
            }
            var user = UserByEmail(email);
            if (user == null)
            {
                if (!group.Invited.Contains(email.Trim(), StringComparer.OrdinalIgnoreCase))
                {
                    group.Invited.Add(email.Trim());
                }
                return 0;
            }
            if (group.Members.Any(m => m.UserId == user.Id))
            {
                throw ApiException.Bad($"{user.Email} ya pertenece al grupo");
            }
            group.Members.Add(new Member { UserId = user.Id });
            return user.Id;
        }
        #endregion

        #region Models
        public static PaginationResponseModel<T> Page<T>(IEnumerable<T> items, int page, int? pageSize)
        {
            var all = items.ToList();
            var size = pageSize > 0 ? pageSize.Value : 10;
            page = Math.Max(page, 0);
            return new PaginationResponseModel<T>
            {
                Results = all.Skip(page * size).Take(size).ToList(),
                Meta = new PaginationMetaModel { HasNextPage = (page + 1) * size < all.Count }
            };
        }

        public UserModel ToModel(User user) => new UserModel { Id = user.Id, Name = user.Name, Email = user.Email, DeviceId = user.DeviceId };

        public LeagueMatchModel ToModel(Match match) => new LeagueMatchModel
        {
            Id = match.Id,
            StartingDate = match.StartingDate,
            Group = match.Group,
            Matchday = match.Matchday,
            Team1 = Team(match.Team1Id),
            Team2 = Team(match.Team2Id),
            Team1Goals = match.Team1Goals,
            Team2Goals = match.Team2Goals
        };

        public GroupModel ToModel(Group group, User viewer)
        {
            var ranking = Ranking(group);
            return new GroupModel
            {
                Id = group.Id,
                Name = group.Name,
                Description = group.Description,
                GroupType = group.GroupType,
                League = League(group.LeagueId),
                LeagueMatch = group.MatchId.HasValue ? ToModel(Match(group.MatchId.Value)) : null,
                User = ToModel(User(group.OwnerId)),
                StartingDate = group.StartingDate,
                RewardsClosingDate = group.RewardsClosingDate,
                ShowBidsBeforeStarting = group.ShowBidsBeforeStarting,
                MinutesBeforeSavingBid = group.MinutesBeforeSavingBid,
                AmmountByPlayer = group.AmmountByPlayer,
                AmmountPrize = group.AmmountPrize,
                Points = group.Points.Select(p => new GroupPointModel { Reward = Reward(p.Key), Points = p.Value }).ToList(),
                CanUserEdit = group.OwnerId == viewer.Id,
                WithMatchToday = MatchesOf(group).Any(m => Math.Abs((m.StartingDate - Now).TotalHours) < 12),
                UserHasPendingScores = MatchesOf(group).Any(m => IsOpen(group, m)
                    && !Bids.Any(b => b.GroupId == group.Id && b.UserId == viewer.Id && b.MatchId == m.Id)),
                PositionCurrentUser = ranking.FirstOrDefault(r => r.Member.UserId == viewer.Id)?.Position ?? 0,
                CountUsers = ranking.Count
            };
        }

        public BidModel ToModel(Group group, Bid bid, User viewer, int position = 0)
        {
            var match = Match(bid.MatchId);
            return new BidModel
            {
                Id = bid.Id,
                Group = ToModel(group, viewer),
                LeagueMatch = ToModel(match),
                User = ToModel(User(bid.UserId)),
                Team1 = Team(match.Team1Id),
                Team2 = Team(match.Team2Id),
                Team1Goals = bid.Team1Goals,
                Team2Goals = bid.Team2Goals,
                Points = Score(group, bid).Points,
                Position = position
            };
        }

        /// <summary>
        /// A member with points, position, their bid in a one-match group and their picks.
        /// </summary>
        public GroupUserModel ToModel(Group group, Rank rank, User viewer)
        {
            var member = rank.Member;
            var bid = Bids.FirstOrDefault(b => b.GroupId == group.Id && b.UserId == member.UserId && b.MatchId == group.MatchId);
            return new GroupUserModel
            {
                Group = ToModel(group, viewer),
                User = ToModel(User(member.UserId)),
                Position = rank.Position,
                Points = rank.Points,
                Bid = bid != null && IsVisible(group, bid, viewer) ? ToModel(group, bid, viewer) : null,
                Scorer = PlayerName(member.ScorerId),
                Assistant = PlayerName(member.AssistantId),
                BestPlayer = PlayerName(member.BestPlayerId),
                BestGoalKeeper = PlayerName(member.BestGoalKeeperId),
                ChampionTeam = Team(member.ChampionTeamId),
                SecondTeam = Team(member.SecondTeamId),
                ThirdTeam = Team(member.ThirdTeamId),
                LessGoalsConcededTeam = Team(member.LessGoalsConcededTeamId)
            };
        }

        private BaseNamedModel PlayerName(int? id) => Players.Where(p => p.Id == id).Select(p => new BaseNamedModel { Id = p.Id, Name = p.Name }).FirstOrDefault();
        #endregion
    }
}
