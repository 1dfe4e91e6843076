// Stands in for the game's REST server and the site-check service: starts them on a loopback address.
using System.Globalization;
using System.Text;
using Galnoro.Mobile.Core.Exceptions;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;

namespace Galnoro.Stubs.GameServer
{
    public static class GameServerHost
    {
        private static readonly JsonSerializerSettings jsonSettings = new JsonSerializerSettings
        {
            ContractResolver = new CamelCasePropertyNamesContractResolver(),
            NullValueHandling = NullValueHandling.Ignore
        };

        private static readonly JsonSerializer serializer = JsonSerializer.Create(jsonSettings);

        /// <summary>
        /// Starts a server with fresh seed state on the given URL (e.g. "http://127.0.0.1:5080"); dispose it to stop.
        /// </summary>
        public static WebApplication Start(string url)
        {
            var builder = WebApplication.CreateSlimBuilder(new WebApplicationOptions { ContentRootPath = AppContext.BaseDirectory });
            builder.WebHost.UseUrls(url);
            builder.Logging.SetMinimumLevel(LogLevel.Warning);
            var app = builder.Build();

            var state = GameState.Load(Path.Combine(AppContext.BaseDirectory, "seed.json"));

            // The other seed sites are this same server under a path of their own.
            foreach (var site in state.Users.SelectMany(u => u.Sites).Where(s => s.Trim('/').Length > 0).Distinct())
            {
                app.UsePathBase("/" + site.Trim('/'));
            }
            app.UseRouting();

            // One request at a time, so the state needs no other locking.
            var gate = new SemaphoreSlim(1);
            app.Use(async (context, next) =>
            {
                await gate.WaitAsync();
                try
                {
                    if (!IsPublic(context.Request) && !Authorize(context, state))
                    {
                        throw new ApiException(401, "Unauthorized", "Tu sesión ha expirado, ingresa de nuevo");
                    }
                    await next();
                }
                catch (ApiException e)
                {
                    await Json(new ApiError { Code = e.Code, Message = e.Message }, e.Status).ExecuteAsync(context);
                }
                catch (Exception e) when (e is JsonException || e is FormatException || e is InvalidCastException || e is ArgumentException)
                {
                    await Json(new ApiError { Code = "BadRequest", Message = "La solicitud no es válida" }, 400).ExecuteAsync(context);
                }
                finally
                {
                    gate.Release();
                }
            });

            AccountRoutes.Map(app, state);
            GroupRoutes.Map(app, state);
            GameRoutes.Map(app, state);

            app.StartAsync().GetAwaiter().GetResult();
            return app;
        }

        /// <summary>
        /// Sign-in, sign-up and the site check need no token.
        /// </summary>
        private static bool IsPublic(HttpRequest request)
        {
            var path = request.Path.Value?.TrimEnd('/') ?? string.Empty;
            return path.StartsWith("/api/ValidateLogin/", StringComparison.OrdinalIgnoreCase)
                || (HttpMethods.IsPost(request.Method) && (path.Equals("/api/v1/auth", StringComparison.OrdinalIgnoreCase)
                    || path.Equals("/api/v1/users", StringComparison.OrdinalIgnoreCase)));
        }

        private static bool Authorize(HttpContext context, GameState state)
        {
            var header = context.Request.Headers.Authorization.ToString();
            if (header.StartsWith("Bearer ", StringComparison.OrdinalIgnoreCase)
                && state.Tokens.TryGetValue(header.Substring(7).Trim(), out var userId))
            {
                context.Items[nameof(User)] = state.User(userId);
                return true;
            }
            return false;
        }

        public static User Me(HttpContext context) => (User)context.Items[nameof(User)];

        public static IResult Json(object value, int status = 200)
            => Results.Content(JsonConvert.SerializeObject(value, jsonSettings), "application/json", Encoding.UTF8, status);

        public static async Task<T> Body<T>(HttpContext context)
        {
            using var reader = new StreamReader(context.Request.Body);
            return JsonConvert.DeserializeObject<T>(await reader.ReadToEndAsync(), jsonSettings)
                ?? throw ApiException.Bad("La solicitud no tiene contenido");
        }

        /// <summary>
        /// A filter read from the query string, e.g. "?page=1&amp;pageSize=10&amp;orderByEnum=Points".
        /// </summary>
        public static T Query<T>(HttpContext context)
        {
            var filter = new JObject();
            foreach (var pair in context.Request.Query)
            {
                filter[pair.Key] = pair.Value.ToString();
            }
            return filter.ToObject<T>(serializer);
        }

        /// <summary>
        /// A JSON Patch value as the given type, e.g. "15" or 15 as an int.
        /// </summary>
        public static T Value<T>(object value) => value == null ? default : JToken.FromObject(value).ToObject<T>(serializer);

        /// <summary>
        /// A date sent as text (the app sends DateTime.ToString()), taken as UTC.
        /// </summary>
        public static DateTime Date(object value)
        {
            var text = Value<string>(value);
            if (DateTime.TryParse(text, CultureInfo.CurrentCulture, DateTimeStyles.None, out var date)
                || DateTime.TryParse(text, CultureInfo.InvariantCulture, DateTimeStyles.None, out date))
            {
                return Utc(date);
            }
            throw ApiException.Bad($"La fecha {text} no es válida");
        }

        public static DateTime Utc(DateTime date) => date.Kind == DateTimeKind.Local ? date.ToUniversalTime() : DateTime.SpecifyKind(date, DateTimeKind.Utc);
    }
}
