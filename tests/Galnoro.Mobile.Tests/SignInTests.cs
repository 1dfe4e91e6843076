/*
 * Drives each sign-in path from a fresh start: email and password, choosing among sites when an
 * account exists on two, refused input, Facebook and Google accounts set on Phone, sign-up, the
 * first-run help, and the side menu with sign-out. Results are read from the screen text, the
 * analytics events, AppCenter.UserId and the settings the app stores, such as core.endpoint.url
 * and the session token.
 */
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using Galnoro.Launcher;
using Galnoro.Mobile.Core.Constants;
using Microsoft.AppCenter;
using Microsoft.AppCenter.Analytics;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Galnoro.Mobile.Tests
{
    /// <summary>
    /// Sign-in page, site choice, sign-up, social sign-in, first-run help, menu and sign-out, each
    /// from the app's start.
    /// </summary>
    public class SignInTests
    {

        [Fact]
        public void SignsInOnTheOnlySiteAndOpensMyGroups()
        {
            // A default Start has nobody signed in and the help marked as seen.
            using var app = TestApp.Start();
            app.Do("type 1 luis@example.com");
            app.Do("type 2 " + TestApp.Password);

            var screen = app.Do("tap Ingresar");

            Assert.Contains("[ListGroupsView]", screen);
            Assert.Contains("Clásico del viernes", screen);
            Assert.Contains(AnalyticsConstants.UserAuthenticated, Analytics.Events);
            // Luis's server user id is 2, and the endpoint stays the test server's url.
            Assert.Equal("2", AppCenter.UserId);
            Assert.Equal(app.Url, TestApp.Setting("core.endpoint.url"));
        }

        [Fact]
        public void AnEmailOnTwoSitesPicksTheSiteFirst()
        {
            using var app = TestApp.Start();
            app.Do("type 1 ana@example.com");
            app.Do("type 2 " + TestApp.Password);

            // ana has an account at the root site and at "empresa/", so a picker appears before
            // the list.
            var picker = app.Do("tap Ingresar");
            Assert.Contains("[SiteSelectorView]", picker);
            Assert.Contains("#2 " + app.Url + "empresa/", picker);

            Assert.Contains("[ListGroupsView]", app.Do("item 2"));
            // The chosen site's url is stored as the endpoint for later calls.
            Assert.Equal(app.Url + "empresa/", TestApp.Setting("core.endpoint.url"));
        }

        [Fact]
        public void AnEmptyFieldOrAWrongPasswordIsRefused()
        {
            using var app = TestApp.Start();
            app.Do("type 1 luis@example.com");

            // With the password empty, the tap is refused without a loading overlay.
            var empty = app.Do("tap Ingresar");
            Assert.Contains("[dialog] : Ingresa tu correo y tu contraseña", empty);
            Assert.DoesNotContain("[loading]", empty);

            app.Do("ok");
            app.Do("type 2 mala");
            var wrong = app.Do("tap Ingresar");
            Assert.Contains("[LoginView]", wrong);
            Assert.Contains("[dialog] Error: El correo o la contraseña no son correctos", wrong);
            Assert.DoesNotContain("[loading]", wrong);
        }

        [Fact]
        public void SocialButtonsSignInWithTheProvidersToken()
        {
            using var app = TestApp.Start();
            // The accounts are set on the Phone type itself, so finally clears them for the tests
            // that follow.
            try
            {
                Phone.FacebookAccount = "pedro@example.com";
                Assert.Contains("[ListGroupsView]", app.Do("tap Ingresar con Facebook"));
                // Pedro's server user id is 4.
                Assert.Equal("4", AppCenter.UserId);

                app.Do("menu");
                app.Do("tap Cerrar Sesión");
                Phone.GoogleAccount = "nadie@example.com";
                var unknown = app.Do("tap Ingresar con Google");
                Assert.Contains("[dialog] Error: No encontramos una cuenta de Galnoro", unknown);
                // No Apple button is offered on this phone.
                Assert.DoesNotContain("Ingresar con Apple", unknown);
            }
            finally
            {
                Phone.FacebookAccount = null;
                Phone.GoogleAccount = null;
            }
        }

        [Fact]
        public void SignUpShowsTheServersRefusalThenSignsIn()
        {
            using var app = TestApp.Start();
            app.Do("tap Crear cuenta");
            app.Do("type 1 Nueva Persona");
            app.Do("type 2 luis@example.com");
            app.Do("type 3 " + TestApp.Password);

            // The server's refusal of a taken email is shown as an error dialog.
            Assert.Contains("[dialog] Error: Ya existe una cuenta con este correo", app.Do("tap Registrarme"));

            app.Do("ok");
            app.Do("type 2 nueva@example.com");
            var screen = app.Do("tap Registrarme");
            Assert.Contains("[ListGroupsView]", screen);
            // A new account lands on an empty list.
            Assert.Contains("Aun no tienes pollas activas", screen);
        }

        [Fact]
        public void HelpShowsOnceAndTheForgottenPasswordPageReturnsToSignIn()
        {
            // seenHelp false opens the help carousel first; Continuar stores HasSeenInitHelp as
            // "True".
            using var app = TestApp.Start(seenHelp: false);
            Assert.Contains("[HelpCarouselView]", app.Screen);

            Assert.Contains("[LoginView]", app.Do("tap Continuar"));
            Assert.Equal(true.ToString(), TestApp.Setting(AppSettings.HasSeenInitHelp));

            // The forgotten password page opens in a web view at the server url.
            Assert.Contains("[web] " + app.Url, app.Do("tap ¿Olvidaste tu contraseña?"));
            var again = app.Do("tap Volver");
            Assert.Contains("[LoginView]", again);
            Assert.DoesNotContain("[loading]", again);
        }

        [Fact]
        public async Task MenuOpensMyGroupsANewGroupAndSignsOut()
        {
            using var app = TestApp.Start(signedInAs: "luis@example.com");
            Assert.Contains("[ListGroupsView]", app.Screen);

            app.Do("menu");
            Assert.Contains("[NewGroupView]", app.Do("tap Crear polla"));
            Assert.Contains(AnalyticsConstants.NewGroupClicked, Analytics.Events);
            app.Do("menu");
            Assert.Contains("[ListGroupsView]", app.Do("tap Mis grupos"));

            // The stored token is JSON; its access_token is used to call the server directly.
            var token = JObject.Parse(TestApp.Setting("core.session.token"))["access_token"].ToString();
            using var client = new HttpClient();
            client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", token);
            // While signed in, the server's current-user answer carries a deviceId.
            Assert.Contains("deviceId", await client.GetStringAsync(app.Url + "api/v1/auth/current"));
            app.Do("menu");
            var screen = app.Do("tap Cerrar Sesión");
            Assert.Contains("[LoginView]", screen);
            // Sign-out empties both the stored token and the stored user.
            Assert.Equal(string.Empty, TestApp.Setting("core.session.token"));
            Assert.Equal(string.Empty, TestApp.Setting("core.session.user"));

            // After sign-out, the same token's current-user answer no longer carries a deviceId.
            Assert.DoesNotContain("deviceId", await client.GetStringAsync(app.Url + "api/v1/auth/current"));
        }
    }
}
