// Stands in for the game's REST server (sign-in, accounts) and the site-check service.
using Galnoro.Mobile.Core.Models;
using Galnoro.Mobile.Core.Services.Extensions;
using static Galnoro.Stubs.GameServer.GameServerHost;

namespace Galnoro.Stubs.GameServer
{
    public static class AccountRoutes
    {
        /// <summary>
        /// The sign-in SDK stand-ins hand tokens of the form "NETWORK-token:EMAIL".
        /// </summary>
        private static readonly string[] networks = { "facebook", "google" };

        public static void Map(WebApplication app, GameState state)
        {
            // Site check: the sites the e-mail is registered on, each one an address of this server.
            app.MapPost("api/ValidateLogin/{email}", (HttpContext context, string email) =>
            {
                var root = $"{context.Request.Scheme}://{context.Request.Host}/";
                var sites = state.UserByEmail(email)?.Sites ?? new List<string>();
                return Json(sites.Select(s => new SiteRegistrationModel { Url = root + s }).ToList());
            });

            var api = app.MapGroup("api/v1");

            api.MapPost("auth", async (HttpContext context) =>
            {
                var form = context.Request.HasFormContentType ? await context.Request.ReadFormAsync() : throw ApiException.Bad("Faltan los datos de ingreso");
                var grant = form["grant_type"].ToString().ToLowerInvariant();
                User user;
                if (grant == "password")
                {
                    user = state.UserByEmail(form["username"]);
                    if (user == null || user.Password != form["password"])
                    {
                        throw ApiException.Bad("El correo o la contraseña no son correctos", "InvalidCredentials");
                    }
                }
                else if (networks.Contains(grant))
                {
                    var prefix = grant + "-token:";
                    var token = form["token"].ToString();
                    user = token.StartsWith(prefix, StringComparison.OrdinalIgnoreCase) ? state.UserByEmail(token.Substring(prefix.Length)) : null;
                    if (user == null)
                    {
                        throw ApiException.Bad("No encontramos una cuenta de Galnoro para ese usuario. Regístrate primero", "ExternalUserNotFound");
                    }
                }
                else
                {
                    throw ApiException.Bad("Tipo de ingreso no soportado", "UnsupportedGrantType");
                }

                var accessToken = Guid.NewGuid().ToString("N");
                state.Tokens[accessToken] = user.Id;
                return Json(new TokenModel { AccessToken = accessToken });
            });

            api.MapGet("auth/current", (HttpContext context) => Json(state.ToModel(Me(context))));

            api.MapPost("users", async (HttpContext context) =>
            {
                var model = await Body<NewUserModel>(context);
                if (string.IsNullOrWhiteSpace(model.Name))
                {
                    throw ApiException.Bad("Debes ingresar tu nombre");
                }
                if (!model.Email.IsValidEmail())
                {
                    throw ApiException.Bad("Debes ingresar un correo válido");
                }
                if (string.IsNullOrEmpty(model.Password) || model.Password.Length < 6)
                {
                    throw ApiException.Bad("La contraseña debe tener al menos 6 caracteres");
                }
                if (state.UserByEmail(model.Email) != null)
                {
                    throw ApiException.Bad("Ya existe una cuenta con este correo", "DuplicateEmail");
                }

                var user = new User
                {
                    Id = GameState.NextId(state.Users, u => u.Id),
                    Name = model.Name.Trim(),
                    Email = model.Email.Trim(),
                    Password = model.Password,
                    Sites = { "" }
                };
                state.Users.Add(user);

                // Invitations waiting for this e-mail become memberships.
                foreach (var group in state.Groups)
                {
                    if (group.Invited.RemoveAll(e => e.Equals(user.Email, StringComparison.OrdinalIgnoreCase)) > 0)
                    {
                        group.Members.Add(new Member { UserId = user.Id });
                    }
                }
                return Json(new InsertedModel { Id = user.Id });
            });

            api.MapPatch("users/{id:int}", async (HttpContext context, int id) =>
            {
                var user = Me(context).Id == id ? Me(context) : throw ApiException.Forbidden("Solo puedes modificar tu propio usuario");
                foreach (var operation in await Body<JsonPatchProperty[]>(context))
                {
                    if (operation.Path?.Trim('/').ToLowerInvariant() != "deviceid")
                    {
                        throw ApiException.Bad($"No se puede modificar {operation.Path}");
                    }
                    user.DeviceId = Value<Guid?>(operation.Value);
                }
                return Results.NoContent();
            });
        }
    }
}
