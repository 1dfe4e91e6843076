/*
 * Checks the group list that a signed-in seed account starts on: its Activas and Inactivas tabs,
 * paging, deletion with confirmation, the offline dialog, and when the rate prompt appears.
 * TestApp.Start clears all stored settings and can seed extra key=value settings, so each phase of
 * the rate prompt is set up through core.rating entries and read back through TestApp.Setting.
 * Disposing each app before the next Start keeps one app running at a time.
 */
using System.Threading.Tasks;
using Galnoro.Mobile.Core.Constants;
using Galnoro.Mobile.Core.Infraestructure;
using Galnoro.Mobile.Core.Models;
using Galnoro.Mobile.Core.Services;
using Galnoro.Mobile.Core.ViewModels;
using Microsoft.AppCenter.Analytics;
using AppSettings = Galnoro.Mobile.Core.Constants.AppSettings;
using Xunit;

namespace Galnoro.Mobile.Tests
{
    /// <summary>
    /// My groups and the rate prompt, from the app's start.
    /// </summary>
    public class MyGroupsTests
    {
        /// <summary>
        /// A last-shown date long past, passed as core.rating.lastdate so that the prompt is due.
        /// </summary>
        private const string OldDate = "2020-01-01T00:00:00.0000000Z";


        [Fact]
        public void ListsFiltersAndOpensTheDetail()
        {
            // Luis is in two active groups; the second carries the "(Incompleto)" mark, and two
            // rows leave no second page.
            using var app = TestApp.Start("luis@example.com");
            var active = app.Screen;
            Assert.Contains("#1 Clásico del viernes", active);
            Assert.Contains("#2 (Incompleto) | Polla de la oficina", active);
            Assert.DoesNotContain("Ver más", active);

            // Luis has no inactive groups, so the tab shows only the create button.
            var inactive = app.Do("tap Inactivas");
            Assert.DoesNotContain("#1", inactive);
            Assert.Contains("(Crear grupo)", inactive);

            Assert.Contains("#1 Clásico del viernes", app.Do("tap Activas"));
            // Opening the detail also records the GroupDetail analytics event.
            Assert.Contains("[GroupDetailView]", app.Do("tap Detalle"));
            Assert.Contains(AnalyticsConstants.GroupDetail, Analytics.Events);
        }

        [Fact]
        public async Task ViewMoreAddsTheNextPage()
        {
            using var app = TestApp.Start("luis@example.com");
            var groupService = ServiceRegister.Instance.Resolve<IGroupService>();
            // Nine new groups plus Luis's two give eleven, one more than a first page of ten.
            for (var i = 1; i <= 9; i++)
            {
                await groupService.InsertAsync(new NewGroupModel
                {
                    Name = "Polla número " + i,
                    GroupType = GroupType.Rounds,
                    League = new LeagueModel { Id = 1 },
                    MinutesBeforeSavingBid = 15,
                    Points = { new GroupPointModel { Reward = new RewardModel { Id = 1 }, Points = 5 } }
                });
            }

            // Tapping Activas reloads the list so that the new groups appear.
            var first = app.Do("tap Activas");
            Assert.Contains("#10 ", first);
            Assert.DoesNotContain("#11 ", first);
            Assert.Contains("(Ver más)", first);

            var more = app.Do("tap Ver más");
            // The eleventh row, the seed group, comes only with the second page, and no further
            // page is offered.
            Assert.Contains("#11 (Incompleto) | Polla de la oficina", more);
            Assert.DoesNotContain("(Ver más)", more);
        }

        [Fact]
        public void DeletesAnOwnGroupOnlyOnceConfirmed()
        {
            using var app = TestApp.Start("luis@example.com");
            // The confirmation names the group in the first row, and cancelling keeps it.
            Assert.Contains("[dialog] Confirmación: ¿Seguro deseas eliminar el grupo Clásico del viernes?", app.Do("tap Eliminar"));
            Assert.Contains("Clásico del viernes", app.Do("cancel"));

            app.Do("tap Eliminar");
            var deleted = app.Do("ok");
            Assert.DoesNotContain("Clásico del viernes", deleted);
            Assert.DoesNotContain("(Eliminar)", deleted);
            // Reloading the tab shows that the server no longer lists the group.
            Assert.DoesNotContain("Clásico del viernes", app.Do("tap Activas"));
        }

        [Fact]
        public void OfflineSaysSoInsteadOfCalling()
        {
            using var app = TestApp.Start("luis@example.com");
            // With the phone offline, switching tabs shows the no-connection dialog and the
            // previous list stays on screen.
            app.Do("offline");

            var screen = app.Do("tap Inactivas");

            Assert.Contains("[dialog] Sin conexión: No tienes conexión a internet.", screen);
            Assert.Contains("Clásico del viernes", screen);
        }

        [Fact]
        public void TheRatePromptComesByItsRule()
        {
            // On a first start the prompt stays hidden, yet a last-shown date is stored.
            using (var fresh = TestApp.Start("luis@example.com"))
            {
                Assert.DoesNotContain("Califica Galnoro", fresh.Screen);
                Assert.NotEqual(string.Empty, TestApp.Setting(AppSettings.RateLastDateShowed));
            }

            // The true argument keeps the help marked as seen; with the old date the prompt opens
            // over the list.
            using (var due = TestApp.Start("luis@example.com", true, "core.rating.lastdate=" + OldDate))
            {
                Assert.Contains("Califica Galnoro", due.Screen);
                // "Más tarde" closes the prompt without opening a browser and counts one showing.
                var closed = due.Do("tap Más tarde");
                Assert.Contains("[ListGroupsView]", closed);
                Assert.DoesNotContain("[browser]", closed);
                Assert.Equal("1", TestApp.Setting(AppSettings.RateShowedTimes));
            }

            using (var last = TestApp.Start("luis@example.com", true, "core.rating.lastdate=" + OldDate, "core.rating.showedtimes=1"))
            {
                // With one showing already counted, "Enviar" opens the store page for the app's
                // package and sets the count to RateMaxShowedTimes.
                var rated = last.Do("tap Enviar");
                Assert.Contains("[browser] market://details", rated);
                Assert.Contains("?id=galnoro.mobile.droid", rated);
                Assert.Contains("[ListGroupsView]", rated);
                Assert.Equal(ListGroupsViewModel.RateMaxShowedTimes.ToString(), TestApp.Setting(AppSettings.RateShowedTimes));
            }

            // At the maximum count the prompt stays hidden even with the old date.
            using var done = TestApp.Start("luis@example.com", true, "core.rating.lastdate=" + OldDate, "core.rating.showedtimes=" + ListGroupsViewModel.RateMaxShowedTimes);
            Assert.DoesNotContain("Califica Galnoro", done.Screen);
        }
    }
}
