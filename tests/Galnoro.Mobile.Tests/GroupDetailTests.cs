/*
 * Drives a group's page through TestApp's text commands. Each Do step taps, types into a numbered
 * field, picks, opens an item or answers a dialog, then returns the screen as text to search for
 * view names, tabs, field values, toasts and dialogs. Seed data is changed between steps through
 * services resolved from ServiceRegister. Some tests skip the screen: they take the view model
 * from a fresh view's BindingContext and initialize it with an altered group or bid.
 */
using System.Linq;
using Android.OS;
using System.Threading.Tasks;
using Galnoro.Mobile.Core.Exceptions;
using Galnoro.Mobile.Core.Infraestructure;
using Galnoro.Mobile.Core.Models;
using Galnoro.Mobile.Core.Services;
using Galnoro.Mobile.Core.ViewModels;
using Galnoro.Mobile.Core.Views.Shared;
using Microsoft.AppCenter.Analytics;
using Xunit;

namespace Galnoro.Mobile.Tests
{
    /// <summary>
    /// A group's page and its tabs, the bids tab, and the one-match group.
    /// </summary>
    public class GroupDetailTests
    {
        [Fact]
        public void TournamentGroupOpensOnBidsAndSwitchesTabs()
        {
            using var app = TestApp.Start(signedInAs: "luis@example.com");

            // A tournament group opens on the bids tab, shown by its round prompt.
            var screen = app.OpenGroup("Polla de la oficina");
            Assert.Contains("== Polla de la oficina [GroupDetailView] ==", screen);
            Assert.Contains("Elige la ronda", screen);
            Assert.Contains("<Premios>", screen);

            screen = app.Do("tap Integrantes");
            Assert.Contains("Pedro Díaz", screen);
            // Switching tabs replaces the content, so the bids prompt is expected to be gone.
            Assert.DoesNotContain("Elige la ronda", screen);

            Assert.Contains("Reglas del grupo", app.Do("tap Info"));
            Assert.Contains("Elige la ronda", app.Do("tap Marcadores"));
        }

        [Fact]
        public async Task OwnerGetsTheEditTabAndAnUnknownTabHasNoView()
        {
            // The app is disposed at the end of this block; the view model check after it needs no
            // running app.
            using (var app = TestApp.Start(signedInAs: "ana@example.com"))
            {
                app.OpenGroup("Polla de la oficina");
                // The owner's Info tab shows the group settings, where a member like Luis gets the
                // group rules.
                Assert.Contains("Ajustes de tu grupo", app.Do("tap Info"));
            }

            // Asking for DetailTabType.None has no view to show and throws GalnoroException with
            // InvalidView.
            var error = await Assert.ThrowsAsync<GalnoroException>(() => new GroupDetailViewModel(null).ShowTab(DetailTabType.None));
            Assert.Equal(GalnoroExceptionCode.InvalidView, error.Code);
        }

        [Fact]
        public void BidsAreSavedAndStillThereAfterReopening()
        {
            using var app = TestApp.Start(signedInAs: "ana@example.com");
            app.OpenGroup("Polla de la oficina");

            // Match 6 has Ana's seed bid 2-1 (fields 8 and 9); match 9 has none yet (10 and 11).
            Assert.Contains("[8] 2", app.Screen);
            // Analytics.Events is static and shared, so saves are counted relative to this start.
            var saved = Analytics.Events.Count(e => e == "BidSaved");
            // Field 10 alone does not save: match 9's pair is still half empty. "11 1" completes
            // the pair and saves, "11 2" changes it and saves, and "9 0" turns Ana's 2-1 into 2-0,
            // which makes three BidSaved events.
            Assert.DoesNotContain("Marcador guardado", app.Do("type 10 3"));
            Assert.Contains("[toast] Marcador guardado", app.Do("type 11 1"));
            Assert.Contains("[toast] Marcador guardado", app.Do("type 11 2"));
            Assert.Contains("[toast] Marcador guardado", app.Do("type 9 0"));
            Assert.Equal(saved + 3, Analytics.Events.Count(e => e == "BidSaved"));

            app.Do("back");
            // Going back and opening the group again reloads the bids, so the values checked below
            // must have been stored.
            var screen = app.OpenGroup("Polla de la oficina");
            Assert.Contains("[9] 0", screen);
            Assert.Contains("[10] 3", screen);
            Assert.Contains("[11] 2", screen);
        }

        [Fact]
        public async Task BidRefusedAfterItsCutoffShowsTheServersMessage()
        {
            using var app = TestApp.Start(signedInAs: "ana@example.com");
            app.OpenGroup("Polla de la oficina");

            // Meanwhile the cutoff moves to ten hours before each match, past match 6's start.
            await ServiceRegister.Instance.Resolve<IGroupService>().UpdateGroupPropertyAsync(1, "minutesBeforeSavingBid", "600");

            // The cutoff changed through the service while the page was open, so the refusal only
            // appears when the bid is saved.
            var screen = app.Do("type 9 0");
            Assert.Contains("terminó 600 minutos antes de su inicio", screen);
            Assert.DoesNotContain("Marcador guardado", screen);
        }

        [Fact]
        public void PhasesGroupsAndTodaysPanelChangeWhatIsShown()
        {
            using var app = TestApp.Start(signedInAs: "luis@example.com");
            var screen = app.OpenGroup("Polla de la oficina");
            Assert.Contains("<Hoy se juega>", screen);
            // With today's panel open, its six fields come first and the phase picker is field 7;
            // once the panel is folded, the picker becomes field 1.
            Assert.Contains("[7] Grupos", screen);

            // Folding today's panel hides its three open entries' six fields.
            screen = app.Do("tap Hoy se juega");
            Assert.Contains("[1] Grupos", screen);
            Assert.Contains("COL", screen);
            // Tapping the group key B swaps group A's teams for group B's.
            screen = app.Do("tap B");
            Assert.DoesNotContain("COL", screen);
            Assert.Contains("BRA", screen);

            // Entry 1 of the phase picker leads to a phase that shows the blocked message and no
            // group-key labels; entry 0 brings back the group phase with its "(B)" label.
            screen = app.Do("pick 1 1");
            Assert.Contains("Aún no puedes ingresar", screen);
            Assert.DoesNotContain("(B)", screen);

            screen = app.Do("pick 1 0");
            Assert.Contains("(B)", screen);
            Assert.DoesNotContain("Aún no puedes ingresar", screen);
        }

        [Fact]
        public async Task OneGroupKeyShowsMatchdaysAndAPhaseWithoutMatchesOpensBlocked()
        {
            using var app = TestApp.Start(signedInAs: "luis@example.com");
            var group = await ServiceRegister.Instance.Resolve<IGroupService>().GetById(1);
            // A qualifier tournament has one group key, so the bar offers its matchdays.
            group.League.GroupKeys = "Única";
            group.League.TournamentType = TournamentType.Eliminatorias;
            var view = new GroupDetailBidsView();
            var bids = (GroupDetailBidsViewModel)view.BindingContext;

            await bids.InitializeAsync(group);

            Assert.Equal("Fecha", bids.GruposLabelText);
            Assert.Equal(new[] { "1", "2", "3" }, bids.StackGroups.Children.OfType<Xamarin.Forms.Button>().Select(b => b.Text));
            // Twelve matches spread over three matchdays; choosing "3" leaves ids 9 to 12, four
            // per day.
            Assert.Equal(12, bids.Matches.Count);

            bids.GroupChangedCommand.Execute("3");
            Assert.Equal(new[] { 9, 10, 11, 12 }, bids.Matches.Select(m => m.Id));

            // Another league with one key keeps that key's matches, and the bar is built afresh
            // when the first phase loads again.
            group.League.GroupKeys = "A";
            group.League.TournamentType = TournamentType.AmericaCup;
            bids = (GroupDetailBidsViewModel)new GroupDetailBidsView().BindingContext;
            await bids.InitializeAsync(group);
            // Only group A's matches remain for the one-key AmericaCup league.
            Assert.Equal(new[] { 1, 2, 5, 6, 9, 10 }, bids.Matches.Select(m => m.Id));
            foreach (var phase in new[] { 1, 0 })
            {
                // Send takes a function that returns a value, so the true it returns is unused;
                // the phase change has to run on the main looper, and "wait 0" then shows any
                // error the reload raised.
                Looper.MainLooper.Send(() =>
                {
                    bids.SelectedPhase = bids.Phases[phase];
                    bids.PhaseChangedCommand.Execute(null);
                    return true;
                });
                Assert.DoesNotContain("[error]", app.Do("wait 0"));
            }
            // After returning to phase 0, the bar is rebuilt with matchdays 1 to 3, the first is
            // selected, and its six matches show.
            Assert.Equal(new[] { "1", "2", "3" }, bids.StackGroups.Children.OfType<Xamarin.Forms.Button>().Select(b => b.Text));
            Assert.Equal("1", bids.SelectedGroup);
            Assert.Equal(6, bids.Matches.Count);

            // A rounds group's phase with no matches yet opens blocked.
            group.League.PhaseNames += ";Tercer puesto";
            // Adds a phase name and points CurrentPhase at index 4, a phase with no matches, so
            // the view model opens with an empty list and bids hidden.
            group.League.CurrentPhase = 4;
            bids = (GroupDetailBidsViewModel)new GroupDetailBidsView().BindingContext;
            await bids.InitializeAsync(group);
            Assert.Empty(bids.Matches);
            Assert.False(bids.CanShowBids);
        }

        [Fact]
        public void PositionsTableAndCompareOpenAndClose()
        {
            using var app = TestApp.Start(signedInAs: "luis@example.com");
            app.OpenGroup("Polla de la oficina");

            // Ver Tabla opens the group A simulator with Colombia first; ico_close goes back to
            // the bids tab.
            var screen = app.Do("tap Ver Tabla");
            Assert.Contains("Simulador Grupo A", screen);
            Assert.Contains("#1 1. | Colombia |", screen);
            Assert.Contains("Elige la ronda", app.Do("tap ico_close"));

            screen = app.Do("tap Comparar");
            Assert.Contains("[CompareBidView]", screen);
            // The compare view ranks each member's bid for the match, with Ana first and Luis
            // third; "item 1" opens the first row's points details.
            Assert.Contains("#1 1. | Ana Gómez | 1-0 | 5", screen);
            Assert.Contains("#3 3. | Luis Pérez | 0-0 | 0", screen);
            Assert.DoesNotContain("todos están en el banco", screen);
            Assert.Contains("[PointsDetailsView]", app.Do("item 1"));
        }

        [Fact]
        public async Task CompareWithoutBidsSaysSo()
        {
            using var app = TestApp.Start(signedInAs: "luis@example.com");
            // The view model comes from a fresh view and is initialized straight from a bid for
            // group 1, match 10.
            var compare = (CompareBidViewModel)new CompareBidView().BindingContext;

            // Nobody has scored match 10 yet.
            await compare.InitializeAsync(new BidModel { Group = new GroupModel { Id = 1 }, LeagueMatch = new LeagueMatchModel { Id = 10 } });

            Assert.True(compare.ShowNotFoundItems);
            Assert.False(compare.ShowList);
            // Without bids, the not-found panel replaces the list and the team's goals read "-".
            Assert.Equal("-", compare.Team1Goals);
        }

        [Fact]
        public void OneMatchGroupSavesTheScoreAndRanks()
        {
            using var app = TestApp.Start(signedInAs: "luis@example.com");

            var screen = app.OpenGroup("Clásico del viernes");
            // The one-match group has no bids tab and opens with no dialog; field 1 holds Luis's 2
            // and the ranking row shows 2 - 0.
            Assert.DoesNotContain("<Marcadores>", screen);
            Assert.DoesNotContain("[dialog]", screen);
            Assert.Contains("[1] 2", screen);
            Assert.Contains("Luis Pérez | 2 | - | 0", screen);

            // Saving 2-1 answers with a confirmation dialog, and "ok" closes it to show the
            // ranking updated to 2 - 1.
            Assert.Contains("Has guardado tu marcador correctamente", app.Do("type 2 1"));
            Assert.Contains("Luis Pérez | 2 | - | 1", app.Do("ok"));
            Assert.Contains("[PointsDetailsView]", app.Do("item 1"));
        }
    }
}
