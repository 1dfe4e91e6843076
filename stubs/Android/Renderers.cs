// Stands in for Xamarin.Forms.Platform.Android's renderers: the bases the app's renderers derive
// from, the default renderers of the controls they extend, and PlatformEffect.
using System;
using System.ComponentModel;
using System.Net.Http;
using System.Reflection;
using System.Threading.Tasks;
using Android.Content;
using Android.Views;
using Android.Widget;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using AButton = Android.Widget.Button;
using AView = Android.Views.View;

[assembly: ExportRenderer(typeof(Label), typeof(LabelRenderer))]
[assembly: ExportRenderer(typeof(Entry), typeof(EntryRenderer))]
[assembly: ExportRenderer(typeof(Picker), typeof(PickerRenderer))]
[assembly: ExportRenderer(typeof(Xamarin.Forms.Button), typeof(ButtonRenderer))]
[assembly: ExportRenderer(typeof(WebView), typeof(WebViewRenderer))]
[assembly: ExportRenderer(typeof(ListView), typeof(ListViewRenderer))]
[assembly: ExportCell(typeof(Cell), typeof(CellRenderer))]
[assembly: ExportCell(typeof(ViewCell), typeof(ViewCellRenderer))]

namespace Xamarin.Forms.Platform.Android
{
    public interface IVisualElementRenderer : IRegisterable, IDisposable
    {
        VisualElement Element { get; }

        AView View { get; }

        void SetElement(VisualElement element);
    }

    public class ElementChangedEventArgs<TElement> : EventArgs where TElement : Element
    {
        public ElementChangedEventArgs(TElement oldElement, TElement newElement)
        {
            OldElement = oldElement;
            NewElement = newElement;
        }

        public TElement OldElement { get; }

        public TElement NewElement { get; }
    }

    public abstract class PlatformEffect : PlatformEffect<ViewGroup, AView>
    {
    }

    public class VisualElementRenderer<TElement> : ViewGroup, IVisualElementRenderer, IEffectControlProvider where TElement : VisualElement
    {
        public VisualElementRenderer(Context context) : base(context)
        {
        }

        public TElement Element { get; private set; }

        VisualElement IVisualElementRenderer.Element => Element;

        public AView View => this;

        void IVisualElementRenderer.SetElement(VisualElement element) => SetElement((TElement)element);

        public void SetElement(TElement element)
        {
            var oldElement = Element;
            if (oldElement != null)
                oldElement.PropertyChanged -= OnElementPropertyChanged;
            Element = element;
            element.PropertyChanged += OnElementPropertyChanged;
            OnElementChanged(new ElementChangedEventArgs<TElement>(oldElement, element));
            // The element now attaches its effects through this renderer.
            ((IElementController)element).EffectControlProvider = this;
        }

        protected virtual void OnElementChanged(ElementChangedEventArgs<TElement> e)
        {
        }

        protected virtual void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
        }

        void IEffectControlProvider.RegisterEffect(Effect effect)
        {
            if (effect is PlatformEffect platformEffect)
                OnRegisterEffect(platformEffect);
        }

        protected virtual void OnRegisterEffect(PlatformEffect effect) => effect.SetContainer(this);

        protected override void Dispose(bool disposing)
        {
            if (disposing && Element != null)
                Element.PropertyChanged -= OnElementPropertyChanged;
        }
    }

    public abstract class ViewRenderer<TView, TNativeView> : VisualElementRenderer<TView> where TView : Xamarin.Forms.View where TNativeView : AView
    {
        protected ViewRenderer(Context context) : base(context)
        {
        }

        public TNativeView Control { get; private set; }

        protected abstract TNativeView CreateNativeControl();

        /// <summary>
        /// Here the base creates Control when the first element arrives, so a subclass that
        /// overrides OnElementChanged must call base before using Control; in Xamarin.Forms
        /// CreateNativeControl is virtual and each renderer sets its own control with
        /// SetNativeControl.
        /// </summary>
        protected override void OnElementChanged(ElementChangedEventArgs<TView> e)
        {
            if (Control == null && e.NewElement != null)
                Control = CreateNativeControl();
        }

        protected override void OnRegisterEffect(PlatformEffect effect)
        {
            base.OnRegisterEffect(effect);
            effect.SetControl(Control);
        }
    }

    /// <summary>The renderer of elements that have no registered one (layouts, pages, ...).</summary>
    public class DefaultRenderer : VisualElementRenderer<VisualElement>
    {
        public DefaultRenderer(Context context) : base(context)
        {
        }
    }

    public class LabelRenderer : ViewRenderer<Label, TextView>
    {
        public LabelRenderer(Context context) : base(context)
        {
        }

        protected override TextView CreateNativeControl() => new TextView(Context);
    }

    public class EntryRenderer : ViewRenderer<Entry, EditText>
    {
        [Obsolete("Use EntryRenderer(Context) instead.")]
        public EntryRenderer() : base(Forms.Context)
        {
        }

        public EntryRenderer(Context context) : base(context)
        {
        }

        protected override EditText CreateNativeControl() => new EditText(Context);
    }

    public class PickerRenderer : ViewRenderer<Picker, EditText>
    {
        public PickerRenderer(Context context) : base(context)
        {
        }

        protected override EditText CreateNativeControl() => new EditText(Context);
    }

    public class ButtonRenderer : ViewRenderer<Xamarin.Forms.Button, AButton>
    {
        public ButtonRenderer(Context context) : base(context)
        {
        }

        protected override AButton CreateNativeControl() => new AButton(Context);
    }

    /// <summary>The browser: it loads the source URL and reports the navigation, as Android's
    /// WebView client does.</summary>
    public class WebViewRenderer : VisualElementRenderer<WebView>
    {
        private static readonly HttpClient client = new HttpClient();

        public WebViewRenderer(Context context) : base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<WebView> e) => Load();

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == WebView.SourceProperty.PropertyName)
                Load();
        }

        private async void Load()
        {
            // Only a UrlWebViewSource with a URL is loaded here; an HtmlWebViewSource shows
            // nothing and raises no navigation events, unlike Xamarin.Forms, which loads the HTML
            // into the Android WebView.
            if (!(Element.Source is UrlWebViewSource source) || string.IsNullOrEmpty(source.Url))
                return;
            IWebViewController controller = Element;
            var navigating = new WebNavigatingEventArgs(WebNavigationEvent.NewPage, source, source.Url);
            controller.SendNavigating(navigating);
            if (navigating.Cancel)
                return;
            var result = WebNavigationResult.Success;
            // A single HTTP GET stands in for the page load, and nothing is rendered: a
            // non-success status, a failed request or a timeout reports Failure, where
            // Xamarin.Forms reports what the Android WebView client saw.
            try
            {
                (await client.GetAsync(source.Url)).EnsureSuccessStatusCode();
            }
            catch (Exception e) when (e is HttpRequestException || e is TaskCanceledException || e is InvalidOperationException)
            {
                result = WebNavigationResult.Failure;
            }
            controller.SendNavigated(new WebNavigatedEventArgs(WebNavigationEvent.NewPage, source, source.Url, result));
        }
    }

    /// <summary>The list: a tapped row shows as selected, which its cell hears as an "IsSelected"
    /// property change (what the app's cell renderers react to).</summary>
    public class ListViewRenderer : VisualElementRenderer<ListView>
    {
        private static readonly MethodInfo onPropertyChanged = typeof(BindableObject).GetMethod("OnPropertyChanged", BindingFlags.NonPublic | BindingFlags.Instance);

        public ListViewRenderer(Context context) : base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<ListView> e)
        {
            if (e.OldElement != null)
                e.OldElement.ItemTapped -= OnItemTapped;
            e.NewElement.ItemTapped += OnItemTapped;
        }

        private void OnItemTapped(object sender, ItemTappedEventArgs e)
        {
            if (Element.SelectionMode == ListViewSelectionMode.None)
                return;
            var cell = ((ITemplatedItemsView<Cell>)Element).TemplatedItems[e.ItemIndex];
            onPropertyChanged.Invoke(cell, new object[] { "IsSelected" });
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && Element != null)
                Element.ItemTapped -= OnItemTapped;
            base.Dispose(disposing);
        }
    }

    public class CellRenderer : IRegisterable
    {
        public AView GetCell(Cell item, AView convertView, ViewGroup parent, Context context)
        {
            item.PropertyChanged += OnCellPropertyChanged;
            return GetCellCore(item, convertView, parent, context);
        }

        /// <summary>
        /// This stub ignores convertView and parent and returns an empty ViewGroup, unlike
        /// Xamarin.Forms, which builds a native view that shows the cell.
        /// </summary>
        protected virtual AView GetCellCore(Cell item, AView convertView, ViewGroup parent, Context context) => new ViewGroup(context);

        protected virtual void OnCellPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
        }
    }

    public class ViewCellRenderer : CellRenderer
    {
        /// <summary>The cell's view is its content's renderer.</summary>
        protected override AView GetCellCore(Cell item, AView convertView, ViewGroup parent, Context context) =>
            Platform.CreateRendererWithContext(((ViewCell)item).View, context).View;
    }
}
