// Stands in for Xamarin.Forms.Platform.Android's Platform: the activity's window. It shows the
// app's page on top, sends pages Appearing/Disappearing, creates the registered renderer of each
// element (so the app's renderers and effects run) and disposes those of elements that left.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Android.Content;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms.Platform.Android
{
    public class Platform
    {
        private static readonly BindableProperty RendererProperty = BindableProperty.CreateAttached("Renderer", typeof(object), typeof(Platform), null);
        private static readonly ConditionalWeakTable<ItemsView, List<(object Item, View View)>> itemViews = new ConditionalWeakTable<ItemsView, List<(object, View)>>();

        private readonly Context context;
        private readonly List<IVisualElementRenderer> renderers = new List<IVisualElementRenderer>();
        private List<Page> shown = new List<Page>();

        internal Platform(Context context)
        {
            this.context = context;
        }

        public static IVisualElementRenderer GetRenderer(VisualElement element) => element.GetValue(RendererProperty) as IVisualElementRenderer;

        public static IVisualElementRenderer CreateRendererWithContext(VisualElement element, Context context)
        {
            var type = Registrar.Registered.GetHandlerTypeForObject(element);
            if (type == null || !typeof(IVisualElementRenderer).IsAssignableFrom(type))
                type = typeof(DefaultRenderer);
            var constructor = type.GetConstructor(new[] { typeof(Context) });
            var renderer = (IVisualElementRenderer)(constructor != null ? constructor.Invoke(new object[] { context }) : Activator.CreateInstance(type));
            element.SetValue(RendererProperty, renderer);
            renderer.SetElement(element);
            return renderer;
        }

        /// <summary>The pages on screen, outermost first: the top modal (or the main page), then
        /// the current page of each container; a flyout's menu follows its page while presented.</summary>
        public static List<Page> PagesOnScreen(Application application)
        {
            var pages = new List<Page>();
            var main = application?.MainPage;
            var page = main == null ? null : main.Navigation.ModalStack.LastOrDefault() ?? main;
            while (page != null)
            {
                pages.Add(page);
                if (page is FlyoutPage presented && presented.IsPresented)
                    pages.Add(presented.Flyout);
                page = page switch
                {
                    FlyoutPage flyout => flyout.Detail,
                    IPageContainer<Page> container => container.CurrentPage,
                    _ => null,
                };
            }
            return pages;
        }

        /// <summary>The element's children as the screen holds them: a list's header, cells and
        /// footer; a collection's item views; a grid's children by row and column.</summary>
        public static IEnumerable<Element> ChildrenOf(Element element)
        {
            switch (element)
            {
                case ListView list:
                    var controller = (IListViewController)list;
                    return new[] { controller.HeaderElement }.Concat(((ITemplatedItemsView<Cell>)list).TemplatedItems)
                        .Append(controller.FooterElement).Where(e => e != null);
                case ItemsView items:
                    return ItemViews(items);
                case ViewCell cell:
                    return cell.View == null ? Enumerable.Empty<Element>() : new[] { cell.View };
                case Grid grid:
                    return grid.Children.OrderBy(Grid.GetRow).ThenBy(Grid.GetColumn);
                default:
                    return ((IElementController)element).LogicalChildren;
            }
        }

        /// <summary>The frame pass, run when the main thread goes idle.</summary>
        internal void Refresh()
        {
            var application = Application.Current;
            var pages = PagesOnScreen(application);
            foreach (var page in Enumerable.Reverse(shown).Except(pages))
                page.SendDisappearing();
            foreach (var page in pages.Except(shown))
                page.SendAppearing();
            shown = pages;
            if (pages.Count > 0)
                Attach(pages[0]);
            foreach (var renderer in renderers.Where(r => !IsIn(r.Element, application)).ToList())
            {
                renderers.Remove(renderer);
                renderer.Element.ClearValue(RendererProperty);
                renderer.Dispose();
            }
        }

        internal bool SendBackButtonPressed()
        {
            var main = Application.Current?.MainPage;
            if (main == null)
                return false;
            var modals = main.Navigation.ModalStack;
            if ((modals.LastOrDefault() ?? main).SendBackButtonPressed())
                return true;
            if (modals.Count == 0)
                return false;
            main.Navigation.PopModalAsync();
            return true;
        }

        private void Attach(Element element)
        {
            if (element is VisualElement visual && GetRenderer(visual) == null)
                renderers.Add(CreateRendererWithContext(visual, context));
            if (element is Cell cell && cell.GetValue(RendererProperty) == null)
            {
                var renderer = Registrar.Registered.GetHandlerForObject<CellRenderer>(cell);
                cell.SetValue(RendererProperty, renderer);
                // Cells are rendered once here with no convertView and no parent, unlike an
                // Android list adapter, which passes the list as parent and may hand back an
                // earlier row view for reuse.
                renderer.GetCell(cell, null, null, context);
                if (cell is ViewCell viewCell && viewCell.View != null)
                    renderers.Add(GetRenderer(viewCell.View));
            }
            foreach (var child in ChildrenOf(element).ToList())
                Attach(child);
        }

        private static bool IsIn(Element element, Application application)
        {
            while (element != null && element != application)
                element = element.Parent;
            return element != null;
        }

        /// <summary>A view per item, made from the item template (reused while the item stays).</summary>
        private static IEnumerable<Element> ItemViews(ItemsView items)
        {
            var views = itemViews.GetOrCreateValue(items);
            var source = items.ItemsSource?.Cast<object>().ToList() ?? new List<object>();
            for (var i = 0; i < source.Count; i++)
            {
                if (i < views.Count && ReferenceEquals(views[i].Item, source[i]))
                    continue;
                var template = items.ItemTemplate is DataTemplateSelector selector ? selector.SelectTemplate(source[i], items) : items.ItemTemplate;
                var view = template?.CreateContent() as View ?? new Label { Text = source[i]?.ToString() };
                view.Parent = items;
                view.BindingContext = source[i];
                if (i < views.Count)
                    views[i] = (source[i], view);
                else
                    views.Add((source[i], view));
            }
            views.RemoveRange(source.Count, views.Count - source.Count);
            return views.Select(v => v.View).ToList();
        }
    }
}
