/*
 * Tests the trivia flow opened from the groups banner by driving a TestApp with text commands and
 * checking the screen text each command returns. StartAnswering signs in, checks the banner
 * countdown and opens the prompt, and each test continues from there. Option reads the answer
 * options from the top modal page's view model, so it works only while the trivia page is on the
 * modal stack.
 */
using System.Linq;
using System.Net.Http;
using System.Text;
using Galnoro.Mobile.Core.ViewModels;
using Newtonsoft.Json.Linq;
using Xamarin.Forms;
using Xunit;

namespace Galnoro.Mobile.Tests
{
    /// <summary>
    /// The seed's active trivia from the My groups banner.
    /// </summary>
    public class TriviaTests
    {
        /// <summary>
        /// Text of the banner button; its absence from the groups list shows the trivia was hidden.
        /// </summary>
        private const string Banner = "(btn_chk_trivia.png)";

        private static TestApp StartAnswering()
        {
            var app = TestApp.Start("luis@example.com");
            // Requires 29 or 30 minutes left on the countdown, so "00:29:58" passes but "00:28:10"
            // fails.
            Assert.Matches(@"\(btn_chk_trivia\.png\)\s+00:(29|30):\d\d", app.Screen);
            Assert.Contains("¿Quieres contestar la trivia del día?", app.Do("tap btn_chk_trivia"));
            return app;
        }

        /// <summary>
        /// The as cast yields null when the top modal's context is not an AnswerTriviaViewModel,
        /// and indexing then throws. The index is zero-based while "item" commands are one-based.
        /// </summary>
        private static OptionSelectedViewModel Option(int index)
            => (Application.Current.MainPage.Navigation.ModalStack.Last().BindingContext as AnswerTriviaViewModel).Options[index];

        [Theory]
        [InlineData(1, "checkmark_trivia.png")]
        [InlineData(2, "cross_trivia.png")]
        public void TheTriviaIsAnsweredOnceAndShowsTheCorrectAnswer(int item, string icon)
        {
            using var app = StartAnswering();
            var question = app.Do("tap Contestar");
            Assert.Contains("¿Qué selección ganó el primer Mundial de fútbol, en 1930?", question);
            Assert.Contains("#4 Italia", question);
            // Sending with nothing selected raises a dialog, which "ok" must dismiss before an
            // option can be picked.
            Assert.Contains("[dialog] : Selecciona una opción antes de guardar", app.Do("tap Enviar"));
            app.Do("ok");

            app.Do("item " + item);
            var answered = app.Do("tap Enviar");

            Assert.Contains("Uruguay le ganó 4-2 a Argentina en la final jugada en Montevideo.", answered);
            // The send button is gone, so the answer cannot be resubmitted from this page.
            Assert.DoesNotContain("(Enviar)", answered);
            // Item 1 gets the checkmark and item 2 the cross, so item 1 is the correct option.
            Assert.Equal(icon, Option(item - 1).Icon);
            Assert.Contains("Gracias por participar", app.Do("tap Continuar"));
            var list = app.Do("tap Listo");
            Assert.Contains("[ListGroupsView]", list);
            Assert.DoesNotContain(Banner, list);
        }

        [Fact]
        public void AnAnswerTheServerRefusesShowsWhyAndCanBeSentAgain()
        {
            using var app = StartAnswering();
            app.Do("tap Contestar");
            app.Do("item 1");
            // Meanwhile the same account answers on another phone.
            using (var client = app.SignIn("luis@example.com", out _))
            {
                // A second client reads the active trivia's id and posts option 1, so the server
                // already holds an answer when the app sends.
                var id = JObject.Parse(client.GetStringAsync(app.Url + "api/v1/trivias/active").Result)["id"];
                client.PostAsync($"{app.Url}api/v1/trivias/{id}/answer", new StringContent("{\"selectedOption\":1}", Encoding.UTF8, "application/json")).Result.EnsureSuccessStatusCode();
            }

            var refused = app.Do("tap Enviar");
            Assert.Contains("[dialog] Error: Ya respondiste esta trivia", refused);
            // The loading indicator must be cleared after the refusal.
            Assert.DoesNotContain("[loading]", refused);
            app.Do("ok");
            // Sending stays possible after the error and is refused again the same way.
            Assert.Contains("[dialog] Error: Ya respondiste esta trivia", app.Do("tap Enviar"));
        }

        [Fact]
        public void ClosingAsksFirstAndHidesTheBanner()
        {
            using var app = StartAnswering();
            app.Do("tap Contestar");

            Assert.Contains("[dialog] Confirmación: ¿Seguro deseas cerrar la trivia?", app.Do("tap ico_close.png"));
            // Cancelling keeps the trivia page open.
            Assert.Contains("[AnswerTriviaView]", app.Do("cancel"));
            app.Do("tap ico_close.png");
            var list = app.Do("ok");

            Assert.Contains("[ListGroupsView]", list);
            Assert.DoesNotContain(Banner, list);
        }

        [Fact]
        public void RunningOutOfTimeEndsWithTheTimeoutError()
        {
            using var app = StartAnswering();
            app.Do("tap Contestar");

            // Thirty seconds of waiting uses up the countdown.
            var timedOut = app.Do("wait 30");

            Assert.Contains("Gracias por participar", timedOut);
            Assert.Contains("El tiempo se ha terminado. Intentalo una próxima vez.", timedOut);
            Assert.DoesNotContain(Banner, app.Do("tap Listo"));
        }
    }
}
