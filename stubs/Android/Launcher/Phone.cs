// Stands in for the phone itself: it starts the app as Android does, shows the page on top as
// text and turns commands into the touches a user would make. The launcher and the tests drive the
// app through this one class.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading;
using Acr.UserDialogs;
using Android.App;
using Android.OS;
using Galnoro.Stubs.Android;
using Plugin.Connectivity;
using Plugin.Settings;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Switch = Xamarin.Forms.Switch;

namespace Galnoro.Launcher
{
    /// <summary>
    /// Commands: tap TEXT, type N TEXT, item N, toggle N, pick N INDEX, date N yyyy-MM-dd,
    /// time N HH:mm, ok, cancel, back, menu, wait SECONDS, push TEXT, offline, online. Inputs
    /// (fields, pickers, date and time pickers, switches) share one numbering, [n]; list rows are #n.
    /// </summary>
    public sealed class Phone : IDisposable
    {
        // How long the main thread must stay idle (a timer's ticks aside), with no HTTP call open, to be quiet.
        private const int QuietMilliseconds = 500;
        /// <summary>
        /// Drives the app through the Forms elements rather than native views or touches, running
        /// each command on the main looper via Send. Settle then polls until the looper has been
        /// idle 500 ms with no HTTP call open and no thread-pool work queued, giving up after 20
        /// seconds. The screen is the visible page tree written out as text.
        /// </summary>
        private const int TimeoutMilliseconds = 20000;

        private static readonly HttpWatch http = new HttpWatch();

        private Looper looper;
        private int toastMark;
        private int uriMark;
        private int errorMark;

        /// <summary>The Facebook account: an e-mail signs in, "error" fails, null cancels.</summary>
        public static string FacebookAccount
        {
            get => AndroidHost.FacebookAccount;
            set => AndroidHost.FacebookAccount = value;
        }

        /// <summary>The Google account: an e-mail signs in, "error" fails, null cancels.</summary>
        public static string GoogleAccount
        {
            get => AndroidHost.GoogleAccount;
            set => AndroidHost.GoogleAccount = value;
        }

        /// <summary>
        /// Seeds the settings ("key=value", stored as text), then
        /// starts a fresh app from its launcher activity and returns its first screen.
        /// </summary>
        public string Start(params string[] settings)
        {
            Application.ClearCurrent();
            UserDialogs.Reset();
            typeof(MessagingCenter).GetMethod("ClearSubscribers", BindingFlags.NonPublic | BindingFlags.Static)?.Invoke(null, null);
            CrossConnectivity.SetConnected(true);
            foreach (var setting in settings)
            {
                var pair = setting.Split('=', 2);
                CrossSettings.Current.AddOrUpdateValue(pair[0], pair.Length > 1 ? pair[1] : string.Empty);
            }
            toastMark = uriMark = errorMark = 0;
            AndroidHost.Launch(Assembly.Load("Galnoro.Mobile.Droid"));
            looper = Looper.MainLooper;
            Settle();
            return Screen();
        }

        /// <summary>Runs a command on the main thread, waits until the app is quiet and returns the screen.</summary>
        public string Do(string command)
        {
            looper.Send(() => (toastMark, uriMark, errorMark) = (UserDialogs.Toasts.Count, AndroidHost.OpenedUris.Count, looper.Errors.Count));
            var parts = command.Trim().Split(' ', 2);
            var verb = parts[0].ToLowerInvariant();
            var argument = parts.Length > 1 ? parts[1] : string.Empty;
            string note = null;
            try
            {
                if (verb == "wait")
                    Thread.Sleep(TimeSpan.FromSeconds(double.Parse(argument, CultureInfo.InvariantCulture)));
                else if (verb == "push")
                    AndroidHost.Push(argument);
                else
                    note = looper.Send(() => Act(verb, argument));
            }
            catch (Exception e)
            {
                note = e is NotOnScreenException ? e.Message : $"{e.GetType().Name}: {e.Message}";
            }
            Settle();
            return Screen(note);
        }

        /// <summary>The screen as it is now.</summary>
        public string Screen() => Screen(null);

        public void Dispose() => looper?.Quit();

        /// <summary>Waits until the main thread has been idle for a while with no HTTP call open and
        /// no background work still queued (e.g. an SDK callback sent off the main thread).</summary>
        private void Settle()
        {
            var deadline = Environment.TickCount64 + TimeoutMilliseconds;
            while (Environment.TickCount64 < deadline && (looper.IdleMilliseconds < QuietMilliseconds || http.Open > 0 || ThreadPool.PendingWorkItemCount > 0))
                Thread.Sleep(20);
        }

        private string Screen(string note) => looper.Send(() =>
        {
            var lines = Walk().Lines;
            foreach (var dialog in UserDialogs.OpenDialogs)
                lines.Add($"[dialog] {dialog.Title}: {dialog.Message} (ok: {dialog.OkText}{(dialog.CancelText == null ? "" : $" | cancel: {dialog.CancelText}")})");
            if (UserDialogs.LoadingTitle != null)
                lines.Add($"[loading] {UserDialogs.LoadingTitle}");
            lines.AddRange(UserDialogs.Toasts.Skip(toastMark).Select(t => $"[toast] {t}"));
            lines.AddRange(NotificationManager.Active.Values.Select(n => $"[notification] {n.ContentTitle}: {n.ContentText}"));
            lines.AddRange(AndroidHost.OpenedUris.Skip(uriMark).Select(u => $"[browser] {u}"));
            lines.AddRange(looper.Errors.Skip(errorMark).Select(e => $"[error] {e.GetType().Name}: {e.Message}"));
            if (AndroidHost.Activity.IsFinishing)
                lines.Add("[closed] the app has finished");
            if (note != null)
                lines.Add($"! {note}");
            return string.Join(Environment.NewLine, lines);
        });

        private string Act(string verb, string argument)
        {
            var screen = Walk();
            var words = argument.Split(' ', 2);
            var number = words[0];
            var rest = words.Length > 1 ? words[1] : string.Empty;
            switch (verb)
            {
                case "tap":
                    // "tap TEXT #N" takes the N-th of several with that text.
                    var nth = Regex.Match(argument, @"^(.+) #(\d+)$");
                    var (wanted, skip) = nth.Success ? (nth.Groups[1].Value, int.Parse(nth.Groups[2].Value) - 1) : (argument, 0);
                    var target = screen.Taps.Where(t => string.Equals(t.Text, wanted, StringComparison.OrdinalIgnoreCase)).Skip(skip).FirstOrDefault().View
                        ?? screen.Taps.Where(t => t.Text?.Contains(wanted, StringComparison.OrdinalIgnoreCase) == true).Skip(skip).FirstOrDefault().View
                        ?? throw new NotOnScreenException($"nothing to tap: {argument}");
                    return Tap(target);
                case "type":
                    Input(Field<InputView>(screen, number), InputView.TextProperty, rest);
                    return null;
                case "toggle":
                    var toggle = Field<Switch>(screen, number);
                    Input(toggle, Switch.IsToggledProperty, !toggle.IsToggled);
                    return null;
                case "pick":
                    Input(Field<Picker>(screen, number), Picker.SelectedIndexProperty, int.Parse(rest, CultureInfo.InvariantCulture));
                    return null;
                case "date":
                    // The date is set straight away; on Android a dialog opens and the date
                    // changes only when it is confirmed.
                    Input(Field<DatePicker>(screen, number), DatePicker.DateProperty, DateTime.ParseExact(rest, "yyyy-MM-dd", CultureInfo.InvariantCulture));
                    return null;
                case "time":
                    Input(Field<TimePicker>(screen, number), TimePicker.TimeProperty, TimeSpan.ParseExact(rest, @"hh\:mm", CultureInfo.InvariantCulture));
                    return null;
                case "item":
                    var index = int.Parse(number, CultureInfo.InvariantCulture) - 1;
                    if (index < 0 || index >= screen.Rows.Count)
                        throw new NotOnScreenException($"no row #{number}");
                    return Select(screen.Rows[index]);
                case "ok":
                case "cancel":
                    return UserDialogs.Answer(verb == "ok") ? null : "no dialog open";
                case "back":
                    AndroidHost.Activity.OnBackPressed();
                    return null;
                case "menu":
                    var flyout = Platform.PagesOnScreen(Application.Current).OfType<FlyoutPage>().FirstOrDefault()
                        ?? throw new NotOnScreenException("no menu on this page");
                    flyout.IsPresented = !flyout.IsPresented;
                    return null;
                case "offline":
                case "online":
                    CrossConnectivity.SetConnected(verb == "online");
                    return null;
                default:
                    return $"unknown command: {verb}";
            }
        }

        private static T Field<T>(ScreenModel screen, string number) where T : View
        {
            var index = int.TryParse(number, out var n) ? n - 1 : -1;
            return index >= 0 && index < screen.Fields.Count && screen.Fields[index] is T field
                ? field
                : throw new NotOnScreenException($"[{number}] is no {typeof(T).Name}");
        }

        /// <summary>What the platform does on input: focus, the value from the native control, unfocus.</summary>
        private static void Input(View field, BindableProperty property, object value)
        {
            if (!field.IsEnabled)
                throw new NotOnScreenException("that input is disabled");
            IElementController controller = field;
            // The whole value arrives in one change between focus and unfocus, so an Entry sees
            // one TextChanged per type command, where Android's keyboard changes the text once per
            // key.
            controller.SetValueFromRenderer(VisualElement.IsFocusedPropertyKey, true);
            controller.SetValueFromRenderer(property, value);
            controller.SetValueFromRenderer(VisualElement.IsFocusedPropertyKey, false);
        }

        private static string Tap(View view)
        {
            if (!view.IsEnabled)
                return "it is disabled";
            // Only Clicked is sent; Android's button also sends Pressed and Released around the
            // click.
            if (view is IButtonController button)
                button.SendClicked();
            // Every tap recognizer fires on this one tap, whatever its NumberOfTapsRequired, while
            // on Android a recognizer asking for two taps needs a double tap.
            foreach (var gesture in view.GestureRecognizers.OfType<TapGestureRecognizer>().ToList())
                gesture.SendTapped(view);
            return null;
        }

        private static string Select((Element Owner, Element Row, int Index) row)
        {
            switch (row.Owner)
            {
                case ListView list:
                    list.NotifyRowTapped(row.Index, (Cell)row.Row);
                    return null;
                case CarouselView carousel:
                    // The carousel jumps to the row, where a user would swipe to it.
                    carousel.Position = row.Index;
                    break;
            }
            return Tap((View)row.Row);
        }

        private static ScreenModel Walk()
        {
            var screen = new ScreenModel();
            var pages = Platform.PagesOnScreen(Application.Current);
            var page = pages.OfType<FlyoutPage>().FirstOrDefault(f => f.IsPresented)?.Flyout ?? pages.LastOrDefault();
            screen.Lines.Add(page == null ? "== (no page) ==" : $"== {(string.IsNullOrEmpty(page.Title) ? "" : page.Title + " ")}[{page.GetType().Name}] ==");
            if (page != null)
                Visit(page, screen, screen.Lines);
            return screen;
        }

        private static void Visit(Element element, ScreenModel screen, List<string> output)
        {
            if (element is VisualElement visual && !visual.IsVisible)
                return;
            if (IsTappable(element))
            {
                var tappable = (View)element;
                var nested = new List<Element>();
                var text = TextInside(tappable, nested);
                screen.Taps.Add((text, tappable));
                output.Add($"<{text}>{Off(tappable)}");
                // A tap target inside it is reached on its own, as a finger reaches the inner one.
                foreach (var inner in nested)
                    Visit(inner, screen, output);
                return;
            }
            switch (element)
            {
                case Label label:
                    Add(output, LabelText(label));
                    return;
                case Button button:
                    // A button with only an image shows, and is tapped, by the image's name.
                    var buttonText = string.IsNullOrEmpty(button.Text) && button.ImageSource != null ? ImageName(button.ImageSource) : button.Text;
                    screen.Taps.Add((buttonText, button));
                    output.Add($"({buttonText}){Off(button)}");
                    return;
                case ImageButton imageButton:
                    screen.Taps.Add((ImageName(imageButton.Source), imageButton));
                    output.Add($"({ImageName(imageButton.Source)}){Off(imageButton)}");
                    return;
                case InputView input:
                    var text = input is Entry { IsPassword: true } ? new string('*', input.Text?.Length ?? 0) : input.Text;
                    AddField(screen, output, input, Labeled(input.Placeholder, text));
                    return;
                case Picker picker:
                    var selected = picker.SelectedIndex >= 0 && picker.SelectedIndex < picker.Items.Count ? picker.Items[picker.SelectedIndex] : string.Empty;
                    AddField(screen, output, picker, Labeled(picker.Title, $"{selected} {{{string.Join(" | ", picker.Items.Select((item, i) => $"{i} {item}"))}}}"));
                    return;
                case DatePicker date:
                    AddField(screen, output, date, $"date: {date.Date:yyyy-MM-dd}");
                    return;
                case TimePicker time:
                    AddField(screen, output, time, $"time: {time.Time:hh\\:mm}");
                    return;
                case Switch toggle:
                    AddField(screen, output, toggle, $"switch: {(toggle.IsToggled ? "on" : "off")}");
                    return;
                case WebView web:
                    output.Add($"[web] {(web.Source as UrlWebViewSource)?.Url}");
                    return;
                case ActivityIndicator busy:
                    if (busy.IsRunning)
                        output.Add("(...)");
                    return;
                case ListView _:
                case ItemsView _:
                    var index = 0;
                    foreach (var child in Platform.ChildrenOf(element))
                    {
                        if (element is ListView && !(child is Cell))
                        {
                            Visit(child, screen, output);
                            continue;
                        }
                        var row = new List<string>();
                        if (child is TextCell cell)
                        {
                            Add(row, cell.Text);
                            Add(row, cell.Detail);
                        }
                        else
                        {
                            Visit(child, screen, row);
                        }
                        screen.Rows.Add((element, child, index++));
                        output.Add($"#{screen.Rows.Count} {string.Join(" | ", row)}");
                    }
                    return;
            }
            foreach (var child in Platform.ChildrenOf(element))
                Visit(child, screen, output);
        }

        private static void AddField(ScreenModel screen, List<string> output, View field, string text)
        {
            screen.Fields.Add(field);
            output.Add($"[{screen.Fields.Count}] {text}{Off(field)}");
        }

        private static string Labeled(string label, string text) => string.IsNullOrEmpty(label) ? text : $"{label}: {text}";

        private static void Add(List<string> output, string text)
        {
            if (!string.IsNullOrWhiteSpace(text))
                output.Add(text.Trim());
        }

        private static string Off(VisualElement element) => element.IsEnabled ? string.Empty : " (disabled)";

        private static string LabelText(Label label) =>
            label.FormattedText != null ? string.Concat(label.FormattedText.Spans.Select(s => s.Text)) : label.Text;

        private static string ImageName(ImageSource source) => source switch
        {
            FileImageSource file => file.File,
            UriImageSource uri => uri.Uri?.Segments.LastOrDefault(),
            _ => "image",
        };

        private static bool IsTappable(Element element) =>
            element is View view && !(element is IButtonController) && view.GestureRecognizers.OfType<TapGestureRecognizer>().Any();

        /// <summary>The texts of the visible labels inside, else the names of its images; the tap
        /// targets nested inside go to nested, their texts not counted.</summary>
        private static string TextInside(Element element, List<Element> nested)
        {
            var texts = new List<string>();
            var images = new List<string>();
            void Collect(Element e)
            {
                if (e is VisualElement v && !v.IsVisible)
                    return;
                if (e != element && (IsTappable(e) || e is IButtonController))
                {
                    nested.Add(e);
                    return;
                }
                if (e is Label label)
                    Add(texts, LabelText(label));
                if (e is Image image)
                    Add(images, ImageName(image.Source));
                foreach (var child in Platform.ChildrenOf(e))
                    Collect(child);
            }
            Collect(element);
            return string.Join(" ", texts.Count > 0 ? texts : images.Count > 0 ? images : new List<string> { "tap" });
        }

        private sealed class ScreenModel
        {
            public List<string> Lines { get; } = new List<string>();
            public List<View> Fields { get; } = new List<View>();
            public List<(Element Owner, Element Row, int Index)> Rows { get; } = new List<(Element, Element, int)>();
            public List<(string Text, View View)> Taps { get; } = new List<(string, View)>();
        }

        private sealed class NotOnScreenException : Exception
        {
            public NotOnScreenException(string message) : base(message)
            {
            }
        }

        /// <summary>Counts the HTTP calls under way, from the HTTP handler's diagnostic events.</summary>
        private sealed class HttpWatch : IObserver<DiagnosticListener>, IObserver<KeyValuePair<string, object>>
        {
            private int open;

            public HttpWatch()
            {
                DiagnosticListener.AllListeners.Subscribe(this);
            }

            public int Open => Volatile.Read(ref open);

            public void OnNext(DiagnosticListener listener)
            {
                if (listener.Name == "HttpHandlerDiagnosticListener")
                    listener.Subscribe(this);
            }

            public void OnNext(KeyValuePair<string, object> e)
            {
                if (e.Key == "System.Net.Http.HttpRequestOut.Start")
                    Interlocked.Increment(ref open);
                else if (e.Key == "System.Net.Http.HttpRequestOut.Stop")
                    Interlocked.Decrement(ref open);
            }

            public void OnCompleted()
            {
            }

            public void OnError(Exception error)
            {
            }
        }
    }
}
