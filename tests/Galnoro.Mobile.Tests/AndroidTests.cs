using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Galnoro.Launcher;
using Galnoro.Mobile.Core.Controls;
using Galnoro.Mobile.Droid;
using Galnoro.Stubs.Android;
using Microsoft.AppCenter;
using WindowsAzure.Messaging;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Xunit;
using AColor = Android.Graphics.Color;

namespace Galnoro.Mobile.Tests
{
    /// <summary>
    /// The Android head's own jobs on the phone stand-in: its renderers and effect on the app's
    /// pages, the social sign-in SDKs and push.
    /// </summary>
    public class AndroidTests
    {
        /// <summary>The elements of the page on top, in screen order.</summary>
        private static List<Element> OnScreen() => Looper.MainLooper.Send(() =>
        {
            // Depth-first walk that adds each element before its children, so the list follows
            // screen order from the page root down; Last() of PagesOnScreen is taken as the page
            // on top.
            var found = new List<Element>();
            void Walk(Element element)
            {
                found.Add(element);
                foreach (var child in Platform.ChildrenOf(element))
                    Walk(child);
            }
            Walk(Platform.PagesOnScreen(Application.Current).Last());
            return found;
        });

        /// <summary>
        /// The cast to T throws if the element's renderer is of another type, which fails the test
        /// at the lookup rather than at a later assert.
        /// </summary>
        private static T RendererOf<T>(VisualElement element) => (T)Looper.MainLooper.Send(() => Platform.GetRenderer(element));

        [Fact]
        public void SignInEntriesAreRoundedAndPadded()
        {
            using var app = TestApp.Start();
            var entry = OnScreen().OfType<RoundedEntry>().First(e => e.Placeholder == "Correo electrónico");

            // Control is the native EditText behind the Forms entry, and the rounding and padding
            // are checked on it.
            var control = RendererOf<EntryRenderer>(entry).Control;

            var shape = Assert.IsType<GradientDrawable>(control.Background);
            // The radius of 7 is expected scaled by 2.625, giving 18.375 pixels on the native
            // drawable.
            Assert.Equal(7 * 2.625f, shape.CornerRadius);
            Assert.Equal(2, shape.StrokeWidth);
            Assert.Equal(Xamarin.Forms.Color.Gray.ToAndroid().ToArgb(), shape.StrokeColor.ToArgb());
            Assert.Equal(entry.BackgroundColor.ToAndroid().ToArgb(), shape.Color.ToArgb());
            // Padding is compared as one tuple in left, top, right, bottom order, so any side that
            // differs fails the single assert.
            Assert.Equal((7, 15, 7, 15), (control.PaddingLeft, control.PaddingTop, control.PaddingRight, control.PaddingBottom));
        }

        [Fact]
        public void MyGroupsAndGroupDetailShowTheirLabelsRowsPickerAndRoundedBox()
        {
            using var app = TestApp.Start(signedInAs: "ana@example.com");
            var myGroups = OnScreen();
            var active = myGroups.OfType<ExtendedLabel>().First(l => l.Text == "Activas");
            var label = RendererOf<LabelRenderer>(active).Control;
            // The label starts underlined. The next steps change IsUnderline and IsBold on the
            // main looper and read the same native control again, which checks that the renderer
            // updates PaintFlags when a property changes and not only when the control is created.
            Assert.Equal(PaintFlags.AntiAlias | PaintFlags.UnderlineText, label.PaintFlags);
            Assert.Equal(16f, label.TextSize);

            Looper.MainLooper.Send(() => active.IsUnderline = false);
            Assert.Equal(PaintFlags.AntiAlias, label.PaintFlags);
            Looper.MainLooper.Send(() => active.IsBold = true);
            Assert.Equal(PaintFlags.AntiAlias | PaintFlags.FakeBoldText, label.PaintFlags);

            // ElementAt(1) is the second row. It has no background until "item 2" (counted from 1)
            // opens that group, and then it is expected to hold a white ColorDrawable.
            var row = RendererOf<IVisualElementRenderer>(myGroups.OfType<ViewCellWithColor>().ElementAt(1).View).View;
            Assert.Null(row.Background);
            Assert.Contains("[GroupDetailView]", app.Do("item 2"));
            Assert.Equal(AColor.White.ToArgb(), Assert.IsType<ColorDrawable>(row.Background).Color.ToArgb());

            var detail = OnScreen();
            var picker = RendererOf<PickerRenderer>(detail.OfType<RoundedPicker>().Single()).Control;
            // The picker's background is the named arrow resource, and its padding of 18 by 34 is
            // checked in the same left, top, right, bottom order as the entry.
            Assert.Equal("shape_picker_arrow", picker.Background.ResourceName);
            Assert.Equal((18, 34, 18, 34), (picker.PaddingLeft, picker.PaddingTop, picker.PaddingRight, picker.PaddingBottom));

            // Today's panel is found as the first StackLayout that carries RoundedEffect; its
            // drawable expects a radius of 6 × 2.625 = 15.75, a 1-pixel stroke and an opaque
            // f3f5fa fill.
            var today = detail.OfType<StackLayout>().First(s => s.Effects.OfType<Core.Effects.RoundedEffect>().Any());
            var box = Assert.IsType<GradientDrawable>(RendererOf<IVisualElementRenderer>(today).View.Background);
            Assert.Equal(6 * 2.625f, box.CornerRadius);
            Assert.Equal(1, box.StrokeWidth);
            Assert.Equal(new AColor(0xf3, 0xf5, 0xfa, 0xff).ToArgb(), box.Color.ToArgb());
        }

        [Fact]
        public void FacebookCancelAndErrorStayOnSignIn()
        {
            using var app = TestApp.Start();
            try
            {
                // A null Facebook account makes the sign-in end as cancelled, leaving LoginView
                // with a toast; the value "error" makes it fail with the error dialog instead.
                Phone.FacebookAccount = null;
                var cancelled = app.Do("tap Ingresar con Facebook");
                Assert.Contains("[LoginView]", cancelled);
                Assert.Contains("[toast] Inicio de sesión cancelado", cancelled);

                Phone.FacebookAccount = "error";
                Assert.Contains("[dialog] Error: No fue posible ingresar con tu cuenta", app.Do("tap Ingresar con Facebook"));
            }
            finally
            {
                // Phone is static, so the account is cleared even when an assert throws, or later
                // tests would start with this account.
                Phone.FacebookAccount = null;
            }
        }

        [Fact]
        public void GoogleFailureShowsAnErrorAndSuccessSignsIn()
        {
            using var app = TestApp.Start();
            try
            {
                Phone.GoogleAccount = "error";
                Assert.Contains("[dialog] Error: No fue posible ingresar con tu cuenta", app.Do("tap Ingresar con Google"));

                // Dismisses the error dialog before the retry; otherwise it would stay the top
                // dialog that later answers go to.
                app.Do("ok");
                Phone.GoogleAccount = "ana@example.com";
                var screen = app.Do("tap Ingresar con Google");
                Assert.Contains("[ListGroupsView]", screen);
                Assert.Contains("Polla de la oficina", screen);
            }
            finally
            {
                Phone.GoogleAccount = null;
            }
        }

        [Fact]
        public async Task PushTokenIsRegisteredAndMessagesBecomeNotificationsThatOpenTheApp()
        {
            using var app = TestApp.Start();
            // Two registrations are expected: the first carries the push token and the tags
            // "default" and "user:" plus the App Center install id, and the last is the template
            // one.
            var installId = await AppCenter.GetInstallIdAsync();
            var registration = NotificationHub.Registrations.First();
            Assert.Equal(AndroidHost.PushToken, registration.PNSHandle);
            Assert.Equal(new[] { "default", "user:" + installId }, registration.Tags);
            Assert.Equal("defaultTemplate", NotificationHub.Registrations.Last().TemplateName);

            // The content intent is expected to target MainActivity and carry the text under the
            // "message" extra, so tapping the notification opens the app with it.
            Assert.Contains("[notification] Galnoro: Hola", app.Do("push Hola"));
            var notification = NotificationManager.Active[0];
            Assert.Equal("XamarinNotifyChannel", notification.ChannelId);
            Assert.Equal(typeof(MainActivity), notification.ContentIntent.Intent.Component);
            Assert.Equal("Hola", notification.ContentIntent.Intent.GetStringExtra("message"));

            // Pushes straight through the host with only a data payload; "wait 0.2" lets the app
            // handle it before the screen is read. Active is still expected to hold exactly one
            // notification after both pushes.
            AndroidHost.Push(null, new Dictionary<string, string> { ["message"] = "Nuevo partido" });
            Assert.Contains("[notification] Galnoro: Nuevo partido", app.Do("wait 0.2"));
            Assert.Single(NotificationManager.Active);
        }
    }
}
