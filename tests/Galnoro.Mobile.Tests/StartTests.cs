/*
 * Checks what the app shows on start: the sign-in page when nothing is stored, the group list when
 * a session is seeded, and a return to sign-in when the seeded token is refused.
 */
using Microsoft.AppCenter;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using Xunit;

namespace Galnoro.Mobile.Tests
{
    /// <summary>
    /// The app started through MainActivity, and a session the server no longer
    /// accepts.
    /// </summary>
    public class StartTests
    {
        [Fact]
        public void StartShowsSignInOrTheStoredUsersGroups()
        {
            using (var app = TestApp.Start())
            {
                Assert.Contains("LoginView", app.Screen);
                Assert.Contains("(Ingresar)", app.Screen);
                // AppCenter starts exactly Crashes and Analytics, in that order.
                Assert.Equal(new[] { typeof(Crashes), typeof(Analytics) }, AppCenter.Services);
            }

            using (var app = TestApp.Start(signedInAs: "ana@example.com"))
            {
                Assert.Contains("ListGroupsView", app.Screen);
                Assert.Contains("Polla de la oficina", app.Screen);
            }
        }

        [Fact]
        public void RefusedTokenSignsOutToSignInOnce()
        {
            // The later setting replaces the signed-in token with one the server refuses.
            using var app = TestApp.Start(signedInAs: "ana@example.com", settings: "core.session.token={\"access_token\":\"expired\"}");

            Assert.Contains("LoginView", app.Screen);
            Assert.DoesNotContain("ListGroupsView", app.Screen);
            // The stored user is removed rather than emptied: read with a null default, it gives
            // null.
            Assert.Null(Plugin.Settings.CrossSettings.Current.GetValueOrDefault<string>("core.session.user", null));
        }
    }
}
