/*
 * Walks the new-group wizard as the seed owner, from the side menu through mode, league or match,
 * scoring, name and invitations. It then checks what the server stored by signing in as an invitee
 * and listing that account's groups. Some checks read the wizard's NewGroupViewModel from the top
 * page on screen, sent to the Android main looper so that UI objects are touched on their own
 * thread. Fields and switches are addressed by number on each page, so the order of Do calls has
 * to follow the pages.
 */
using System.Collections.Generic;
using System.Linq;
using Android.OS;
using Galnoro.Mobile.Core.ViewModels;
using Xamarin.Forms.Platform.Android;
using Newtonsoft.Json.Linq;
using Xamarin.Forms;
using Xunit;

namespace Galnoro.Mobile.Tests
{
    /// <summary>
    /// The new group wizard from the menu's "Crear polla" to the new group on the server.
    /// </summary>
    public class NewGroupTests
    {
        /// <summary>
        /// Every test starts on the first wizard page; the caller disposes the returned app.
        /// </summary>
        private static TestApp StartWizard()
        {
            var app = TestApp.Start("ana@example.com");
            app.Do("menu");
            Assert.Contains("Selecciona modalidad de juego", app.Do("tap Crear polla"));
            return app;
        }

        /// <summary>The groups that the server lists for a seed account.</summary>
        private static List<JToken> GroupsOf(TestApp app, string email)
        {
            // Signs in with the shared password and asks for one page of up to 50 groups,
            // returning the items of its "results" array.
            using var client = app.SignIn(email, out _);
            return JObject.Parse(client.GetStringAsync(app.Url + "api/v1/groups/?pageSize=50").Result)["results"].ToList();
        }

        /// <summary>
        /// Reads the Next button color from the view model bound to the last page on screen, on the
        /// main looper.
        /// </summary>
        private static Color NextButtonColor() => Looper.MainLooper.Send(()
            => (Platform.PagesOnScreen(Application.Current).Last().BindingContext as NewGroupViewModel).NextButtonColor);

        [Fact]
        public void ATournamentGroupIsCreatedWithItsInviteesAndOpens()
        {
            using var app = StartWizard();
            app.Do("tap Torneo completo");
            app.Do("tap Siguiente");
            app.Do("item 1");
            // The page after the league lists the scoring rules; Campeón is row 3, with switch 6
            // off.
            Assert.Contains("#3 [6] switch: off | Campeón", app.Do("tap Siguiente"));
            // Switch 2 with 5 points in field 3 and switch 6 with 10 points in field 7 give
            // rewards 1 and 3 their points, as the points check below expects.
            app.Do("toggle 2");
            app.Do("type 3 5");
            app.Do("toggle 6");
            app.Do("type 7 10");
            Assert.Contains("Fecha límite para ingresar podium y/o jugadores", app.Do("tap Siguiente"));
            app.Do("type 1 Polla del barrio");
            Assert.Contains("(Crear grupo)", app.Do("tap Siguiente"));
            // Several invitees go in one field, separated by semicolons.
            app.Do("type 1 luis@example.com; nuevo@example.com");

            var opened = app.Do("tap Crear grupo");

            Assert.Contains("== Polla del barrio [GroupDetailView] ==", opened);
            Assert.Contains("[toast] Grupo creado correctamente", opened);
            // Reading the groups as Luis, an invitee, shows that the invitation reached the
            // server.
            var group = GroupsOf(app, "luis@example.com").Single(g => (string)g["name"] == "Polla del barrio");
            // "Torneo completo" is stored as groupType 3, and show-bids stays off since its switch
            // was not touched.
            Assert.Equal(3, (int)group["groupType"]);
            Assert.False((bool)group["showBidsBeforeStarting"]);
            // Points are compared as "rewardId:points" text, sorted so that the server's order
            // does not matter.
            Assert.Equal(new[] { "1:5", "3:10" }, group["points"].Select(p => $"{p["reward"]["id"]}:{p["points"]}").OrderBy(p => p));
            app.Do("menu");
            Assert.Contains("| Polla del barrio |", app.Do("tap Mis grupos"));
        }

        [Fact]
        public void AOneMatchGroupRefusedByTheServerKeepsItsChoicesWhenGoingBack()
        {
            using var app = StartWizard();
            app.Do("tap Solo un partido");
            app.Do("tap Siguiente");
            app.Do("item 1");
            app.Do("tap Siguiente");
            // The search that a pause in typing starts fills the list on the main thread.
            var search = Looper.MainLooper.Send(() => (SelectMatchViewModel)((NewGroupViewModel)Platform.PagesOnScreen(Application.Current).Last().BindingContext).CurrentPage.BindingContext);
            // Set if any change to the match list is raised off the main thread; the handler runs
            // on each change.
            var offMainThread = false;
            search.Matches.CollectionChanged += (_, _) => offMainThread |= !Looper.MainLooper.IsCurrentThread;
            // Uruguay - Paraguay starts in 6 minutes, past the 15 minutes before it that bids close.
            Assert.Contains("#1 URU | VS | PAR", app.Do("type 1 uru"));
            // The list filled after typing "uru" changed only on the main thread.
            Assert.False(offMainThread);
            app.Do("item 1");
            app.Do("tap Siguiente");
            app.Do("toggle 1");
            app.Do("type 3 5");
            app.Do("type 5 2");
            // A one-match group has no podium date step.
            Assert.DoesNotContain("Fecha límite", app.Do("tap Siguiente"));
            app.Do("type 1 Final anticipada");
            app.Do("tap Siguiente");
            app.Do("type 1 maria@example.com");

            // The server refuses the late match; after "ok" the wizard stays on the invite page
            // with its input.
            Assert.Contains("[dialog] Error: El tiempo para ingresar el marcador de este partido terminó 15 minutos antes de su inicio", app.Do("tap Crear grupo"));
            Assert.Contains("Invitar amigos", app.Do("ok"));
            app.Do("tap Volver");
            // Going back keeps the scoring choices: switch 4 stays on with 2 points in field 5.
            Assert.Contains("#2 [4] switch: on | Ganador o empate | (ico_help.png) | [5] 2", app.Do("tap Volver"));
            app.Do("tap Volver");
            // Going back once more reaches the match search, where another match is picked.
            Assert.Contains("#1 COL | VS | ARG", app.Do("type 1 col"));
            app.Do("item 1");
            app.Do("tap Siguiente");
            // The name and the invitee typed before the refusal are still in place on the later
            // pages.
            Assert.Contains("[1] Final anticipada", app.Do("tap Siguiente"));
            Assert.Contains("[1] Correo: maria@example.com", app.Do("tap Siguiente"));

            Assert.Contains("== Final anticipada [GroupDetailView] ==", app.Do("tap Crear grupo"));
            var group = GroupsOf(app, "maria@example.com").Single(g => (string)g["name"] == "Final anticipada");
            // "Solo un partido" is groupType 2, tied to the league match picked second, which has
            // id 9.
            Assert.Equal(2, (int)group["groupType"]);
            Assert.Equal(9, (int)group["leagueMatch"]["id"]);
        }

        [Fact]
        public void EachStepRefusesIncompleteInputWithItsMessage()
        {
            using var app = StartWizard();
            // With nothing chosen, Next shows a dialog with an empty title.
            Assert.Contains("[dialog] : Debes seleccionar una modalidad de juego", app.Do("tap Siguiente"));
            app.Do("ok");
            // The Next color changes once a mode is chosen.
            Assert.Equal(Color.FromHex("#B4BAC0"), NextButtonColor());
            app.Do("tap Torneo completo");
            Assert.Equal(Color.FromHex("#FF1D45"), NextButtonColor());
            app.Do("tap Siguiente");
            Assert.Contains("[dialog] : Debes seleccionar una liga", app.Do("tap Siguiente"));
            app.Do("ok");
            app.Do("item 1");
            app.Do("tap Siguiente");
            Assert.Contains("[dialog] : Debes seleccionar al menos una característica", app.Do("tap Siguiente"));
            app.Do("ok");
            app.Do("toggle 2");
            // A switched-on reward with no points is refused.
            Assert.Contains("[dialog] : Hay puntajes seleccionados que no tienen puntos", app.Do("tap Siguiente"));
            app.Do("ok");
            app.Do("type 3 5");
            app.Do("tap Siguiente");
            app.Do("type 1 Pol");
            // A name shorter than five letters is refused.
            Assert.Contains("[dialog] : El nombre debe tener al menos 5 letras", app.Do("tap Siguiente"));
            app.Do("ok");
            app.Do("type 1 Polla del barrio");
            app.Do("tap Siguiente");
            app.Do("type 1 malo@");

            Assert.Contains("[dialog] : Valida que todos los correos estén correctamente diligenciados", app.Do("tap Crear grupo"));
            Assert.Contains("Invitar amigos", app.Do("ok"));
            // After the bad email, no group named "Polla del barrio" exists for ana.
            Assert.DoesNotContain(GroupsOf(app, "ana@example.com"), g => (string)g["name"] == "Polla del barrio");
        }
    }
}
