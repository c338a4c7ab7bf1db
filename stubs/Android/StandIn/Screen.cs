// Stand-in for the Android phone's screen (what Xamarin.Forms.Platform.Android draws), as text.
// The page on screen is Application.MainPage, through a FlyoutPage's
// Detail (its Flyout while the menu is open) and a NavigationPage's top page. Printed: the
// title, the toolbar items, then the visible elements in order (labels, links = tappable labels,
// buttons, entries with their text, switches, pickers, images and icons by file name, list rows
// as their cells' labels, the carousel's current item), each numbered; then the open alert or
// popup. A list shows a screenful of rows (10) and raises ItemAppearing for the rows it shows.
// Pages that come on screen get Appearing (those that leave, Disappearing), and every element on
// screen gets the renderer registered for it with [assembly: ExportRenderer].
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using Android.App;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Platform.Android;
using Application = Xamarin.Forms.Application;
using ListView = Xamarin.Forms.ListView;
using View = Xamarin.Forms.View;

namespace StandIn
{
    // One numbered thing on the screen and what the phone's commands can do with it.
    internal sealed class ScreenItem
    {
        public int Number;
        public int Depth;
        public string Line;
        public Element Element;
        public List<string> Names = new List<string>();
        // Weaker names: a label right after a field, in the same layout, that names it.
        public List<string> LaterNames = new List<string>();
        public Action Tap;
        public Action<string> Type;
        public Action<string> Search;
        public Action Toggle;
        public Func<string, bool> Pick;
        public Func<bool> Arrow;
        public Action Scroll;
    }

    internal static class Screen
    {
        /// <summary>
        /// The list shows fixed screenfuls of 10 rows, and a scroll moves on by a whole screenful,
        /// unlike Android's ListView, which fits as many rows as its height allows and scrolls by
        /// pixels. With 25 rows: rows 1-10, then 11-20, then 21-25, after which the list offers no
        /// more scrolling.
        /// </summary>
        const int Rows = 10;
        /// <summary>
        /// Every page gets this one fixed size, unlike a real phone, whose screen size comes from
        /// the device and changes when it is rotated.
        /// </summary>
        const double ScreenWidth = 360, ScreenHeight = 640;

        static readonly object subscriber = new object();
        static readonly List<AlertArguments> alerts = new List<AlertArguments>();
        static readonly ConditionalWeakTable<VisualElement, object> renderers = new ConditionalWeakTable<VisualElement, object>();
        static readonly ConditionalWeakTable<ListView, ListState> lists = new ConditionalWeakTable<ListView, ListState>();
        static readonly ConditionalWeakTable<CarouselView, Dictionary<object, View>> carousels = new ConditionalWeakTable<CarouselView, Dictionary<object, View>>();
        static Activity activity;
        static Application app;
        static List<Page> alive = new List<Page>();

        sealed class ListState
        {
            public int Offset;
            public HashSet<Cell> Visible = new HashSet<Cell>();
        }

        internal static Application App => app;

        internal static void Load(Activity hostActivity, Application application)
        {
            activity = hostActivity;
            app = application;
            MessagingCenter.Unsubscribe<Page, AlertArguments>(subscriber, Page.AlertSignalName);
            MessagingCenter.Subscribe<Page, AlertArguments>(subscriber, Page.AlertSignalName, (page, args) => OpenAlert(args));
            // As on Android, a page is platform-enabled (and shows the alerts it holds) as soon as
            // it is set or pushed, not only once drawn.
            application.DescendantAdded += (sender, e) =>
            {
                if (e.Element is Page page)
                    page.IsPlatformEnabled = true;
            };
        }

        static bool AppOnScreen => app != null && Activity.Current is FormsAppCompatActivity && !Activity.Current.IsFinishing && Root != null;

        static Page Root => app.MainPage;

        // The pages drawn: the root and, down its containers, the page shown in each.
        static IEnumerable<Page> Shown(Page page)
        {
            for (var p = page; p != null; p = p is FlyoutPage f ? (f.IsPresented ? f.Flyout : f.Detail) : (p as IPageContainer<Page>)?.CurrentPage)
                yield return p;
        }

        // The pages alive on screen: a FlyoutPage keeps both its Flyout and its Detail.
        static IEnumerable<Page> Alive(Page page)
        {
            if (page == null)
                yield break;
            yield return page;
            var children = page is FlyoutPage f ? new[] { f.Flyout, f.Detail } : new[] { (page as IPageContainer<Page>)?.CurrentPage };
            foreach (var child in children)
                foreach (var p in Alive(child))
                    yield return p;
        }

        // Brings the screen up to date with the app: pages laid out and told they appear, the
        // renderers of new elements made, the list rows shown told they appear. True when
        // something new came on screen (its handlers may have started more work).
        internal static bool Update()
        {
            if (!AppOnScreen)
                return false;
            var changed = false;
            var now = Alive(Root).ToList();
            foreach (var page in Enumerable.Reverse(alive).Where(p => !now.Contains(p)))
                page.SendDisappearing();
            foreach (var page in now)
                changed |= EnsureRenderer(page);
            changed |= new Walker(true).Run().Changed;
            // A page is laid out only while it has no width yet, so after its first layout this
            // code never gives it a new size. On Android, the platform lays a page out again
            // whenever its size changes.
            foreach (var page in now.Where(p => p.Width <= 0))
                page.Layout(new Rectangle(0, 0, ScreenWidth, ScreenHeight));
            foreach (var page in now.Where(p => !alive.Contains(p)))
            {
                page.SendAppearing();
                changed = true;
            }
            alive = now;
            return changed;
        }

        // The screen as text; also what the commands find by (Items).
        internal static string Render()
        {
            if (!AppOnScreen)
                return app != null && Activity.Current is FormsAppCompatActivity && !Activity.Current.IsFinishing
                    ? "(the app shows no page)\n" : "(home screen: the app is not running)\n";
            var text = new StringBuilder();
            var walker = new Walker(false).Run();
            text.AppendLine("== " + (walker.Title ?? "") + " ==");
            foreach (var item in walker.Items)
                text.AppendLine(new string(' ', item.Depth * 4) + (item.Number > 0 ? $"[{item.Number}] " : "") + item.Line);
            var alert = alerts.LastOrDefault();
            if (alert != null)
                foreach (var line in AlertLines(alert))
                    text.AppendLine(line);
            var popup = Popups.Top;
            if (popup != null)
                foreach (var line in popup.Lines())
                    text.AppendLine(line);
            return text.ToString();
        }

        // The numbered things on screen now.
        internal static IReadOnlyList<ScreenItem> Items() => AppOnScreen ? new Walker(false).Run().Items.Where(i => i.Number > 0).ToList() : new List<ScreenItem>();

        internal static bool AlertOpen => alerts.Count > 0;

        // The phone's menu button (the hamburger): opens the FlyoutPage's menu.
        internal static bool OpenMenu()
        {
            if (!AppOnScreen)
                return false;
            var flyout = Shown(Root).OfType<FlyoutPage>().LastOrDefault();
            if (flyout == null)
                return false;
            flyout.IsPresented = true;
            return true;
        }

        // The back key with the menu open (the drawer takes it first): closes the menu.
        internal static bool CloseMenu()
        {
            var flyout = AppOnScreen ? Shown(Root).OfType<FlyoutPage>().LastOrDefault(f => f.IsPresented) : null;
            if (flyout != null)
                flyout.IsPresented = false;
            return flyout != null;
        }

        // Android's pull on the list on screen: its refresh, which runs its RefreshCommand.
        internal static bool Pull()
        {
            var list = AppOnScreen ? new Walker(false).Run().Items.Select(i => i.Element).OfType<ListView>().FirstOrDefault(l => l.IsPullToRefreshEnabled) : null;
            ((IListViewController)list)?.SendRefreshing();
            return list != null;
        }

        // The back key, given to the main page first.
        internal static bool BackPressed() => app.MainPage?.SendBackButtonPressed() == true;

        // The list or carousel on screen shows its next screenful.
        internal static bool Scroll()
        {
            var item = AppOnScreen ? new Walker(false).Run().Items.FirstOrDefault(i => i.Scroll != null) : null;
            item?.Scroll();
            return item != null;
        }

        // --- alerts ---

        static void OpenAlert(AlertArguments args)
        {
            alerts.Add(args);
            Looper.DialogOpened();
        }

        static void CloseAlert(AlertArguments args, bool result)
        {
            alerts.Remove(args);
            Looper.DialogClosed();
            args.SetResult(result);
        }

        static IEnumerable<string> AlertLines(AlertArguments a)
        {
            yield return $"-- alert: {a.Title} --";
            if (!string.IsNullOrEmpty(a.Message))
                yield return a.Message;
            yield return string.Join(" ", new[] { a.Accept, a.Cancel }.Where(b => b != null).Select(b => $"[{b}]"));
        }

        // Taps a button of the open alert; false when it has no such button.
        internal static bool Answer(string button)
        {
            var alert = alerts.LastOrDefault();
            bool Is(string b) => b != null && string.Equals(b, button, StringComparison.OrdinalIgnoreCase);
            if (alert == null || !(Is(alert.Accept) || Is(alert.Cancel)))
                return false;
            CloseAlert(alert, Is(alert.Accept));
            return true;
        }

        // The back key closes the open alert without an answer; false when none is open.
        internal static bool CancelAlert()
        {
            var alert = alerts.LastOrDefault();
            if (alert == null)
                return false;
            CloseAlert(alert, false);
            return true;
        }

        // --- renderers ---

        // Draws the element: marks it platform-enabled (until then it measures as nothing and a
        // page keeps its alerts pending) and makes the renderer registered for it, once; true when
        // one was made.
        static bool EnsureRenderer(VisualElement element)
        {
            element.IsPlatformEnabled = true;
            if (renderers.TryGetValue(element, out _))
                return false;
            var type = Registrar.Registered.GetHandlerType(element.GetType());
            if (type == null || !typeof(IRenderer).IsAssignableFrom(type))
            {
                // An element with no registered renderer gets none here, so NativeView gives null
                // for it. Xamarin.Forms on Android gives every element a native renderer, a
                // default one where the app registers none.
                renderers.Add(element, null);
                return false;
            }
            var renderer = (IRenderer)Activator.CreateInstance(type, activity);
            renderers.Add(element, renderer);
            renderer.SetElement(element);
            return true;
        }

        static Android.Views.View NativeView(VisualElement element) =>
            renderers.TryGetValue(element, out var renderer) ? (renderer as IRenderer)?.NativeView : null;

        // --- the walk over what is on screen ---

        sealed class Walker
        {
            readonly bool update;
            string lastLabel;
            int number;

            public Walker(bool update)
            {
                this.update = update;
            }

            public List<ScreenItem> Items { get; } = new List<ScreenItem>();

            public bool Changed { get; private set; }

            public string Title { get; private set; }

            public Walker Run()
            {
                var shown = Shown(Root).ToList();
                var page = shown.Last();
                Title = page.Title;
                foreach (var tool in shown.SelectMany(p => p.ToolbarItems).OrderBy(t => t.Order == ToolbarItemOrder.Secondary ? 1 : 0))
                {
                    // The action bar shows a primary item's icon; the overflow menu, the others' text.
                    var icon = ImageName(tool.IconImageSource);
                    var item = Add("toolbar", tool.Order != ToolbarItemOrder.Secondary && icon != null ? icon : tool.Text ?? icon, tool, 0, tool.IsEnabled);
                    item.Names.AddRange(new[] { tool.Text, icon }.Where(n => !string.IsNullOrEmpty(n)));
                    if (tool.IsEnabled)
                        item.Tap = () => ((IMenuItemController)tool).Activate();
                }
                Walk(page, 0, null, false);
                for (var i = 0; i + 1 < Items.Count; i++)
                    if ((Items[i].Type ?? Items[i].Toggle ?? (object)Items[i].Pick) != null && Items[i + 1].Element is Label next && next.Parent == Items[i].Element.Parent)
                        Items[i].LaterNames.AddRange(Items[i + 1].Names);
                return this;
            }

            ScreenItem Add(string kind, string text, Element element, int depth, bool enabled = true, bool numbered = true)
            {
                var item = new ScreenItem
                {
                    Number = numbered ? ++number : 0,
                    Depth = depth,
                    Line = kind + (string.IsNullOrEmpty(text) ? "" : ": " + text) + (enabled ? "" : " (disabled)"),
                    Element = element,
                };
                if (!string.IsNullOrEmpty(text))
                    item.Names.Add(text);
                Items.Add(item);
                return item;
            }

            // A field is also known by the label shown before it.
            ScreenItem Field(string kind, string text, Element element, int depth, bool enabled, params string[] names)
            {
                var item = Add(kind, text, element, depth, enabled);
                item.Names.Clear();
                item.Names.AddRange(names.Append(lastLabel).Where(n => !string.IsNullOrEmpty(n)));
                return item;
            }

            // tap: the nearest tap gesture of the element or its parents (within a list row).
            // inRow: inside a list row, whose labels the row line shows already.
            void Walk(Element element, int depth, (TapGestureRecognizer Recognizer, View View)? tap, bool inRow)
            {
                if (element is VisualElement visual)
                {
                    if (!visual.IsVisible)
                        return;
                    if (update)
                        Changed |= EnsureRenderer(visual);
                }
                if (element is View view && view.GestureRecognizers.OfType<TapGestureRecognizer>().FirstOrDefault() is TapGestureRecognizer own)
                    tap = (own, view);
                Action tapped = tap.HasValue ? () => tap.Value.Recognizer.SendTapped(tap.Value.View) : (Action)null;
                var enabled = (element as VisualElement)?.IsEnabled ?? true;

                switch (element)
                {
                    case Label label:
                        if (string.IsNullOrEmpty(label.Text))
                            return;
                        lastLabel = label.Text;
                        if (!inRow || tapped != null)
                            Add(tapped != null ? "link" : "label", label.Text, label, depth).Tap = tapped;
                        return;
                    case Button button:
                        var buttonItem = Add("button", button.Text ?? ImageName(button.ImageSource), button, depth, enabled);
                        if (enabled)
                            buttonItem.Tap = button.SendClicked;
                        return;
                    case Image image:
                        // An image without a picture takes no room on screen.
                        if (image.Source != null && (!inRow || tapped != null))
                            Add(tapped != null ? "icon" : "image", ImageName(image.Source), image, depth).Tap = tapped;
                        return;
                    case Entry entry:
                        var entryText = entry.IsPassword ? new string('*', entry.Text?.Length ?? 0) : entry.Text;
                        var entryItem = Field("entry" + Quoted(entry.Placeholder), OrEmpty(entryText), entry, depth, enabled, entry.Placeholder);
                        if (enabled)
                        {
                            // The whole value is set in one step and Completed fires every time.
                            // On Android, the text changes key by key, and Completed comes only
                            // when the keyboard's done key is pressed.
                            entryItem.Type = value => { entry.Text = value; entry.SendCompleted(); };
                            if (NativeView(entry) is Android.Widget.EditText editText)
                                entryItem.Arrow = () => editText.DispatchTouch(new Android.Views.MotionEvent(Android.Views.MotionEventActions.Up, editText.Width));
                        }
                        return;
                    case SearchBar searchBar:
                        var searchItem = Field("search" + Quoted(searchBar.Placeholder), OrEmpty(searchBar.Text), searchBar, depth, enabled, searchBar.Placeholder);
                        if (enabled)
                        {
                            searchItem.Type = value => searchBar.Text = value;
                            searchItem.Search = value => { searchBar.Text = value; searchBar.OnSearchButtonPressed(); };
                        }
                        return;
                    case Switch toggle:
                        var switchItem = Field("switch", toggle.IsToggled ? "on" : "off", toggle, depth, enabled);
                        if (enabled)
                            switchItem.Toggle = () => toggle.IsToggled = !toggle.IsToggled;
                        return;
                    case Picker picker:
                        var choices = picker.Items.ToList();
                        var selected = picker.SelectedIndex >= 0 && picker.SelectedIndex < choices.Count ? choices[picker.SelectedIndex] : "(none)";
                        var pickerItem = Field("picker" + Quoted(picker.Title), selected + " {" + string.Join(", ", choices) + "}", picker, depth, enabled, picker.Title);
                        if (enabled)
                            pickerItem.Pick = choice =>
                            {
                                var index = Popups.Find(picker.Items, choice);
                                if (index >= 0)
                                    picker.SelectedIndex = index;
                                return index >= 0;
                            };
                        return;
                    case ActivityIndicator indicator:
                        if (indicator.IsRunning)
                            Add("busy", null, indicator, depth);
                        return;
                    case WebView web:
                        Add("web", (web.Source as UrlWebViewSource)?.Url, web, depth);
                        return;
                    case ListView list:
                        List(list, depth);
                        return;
                    case CarouselView carousel:
                        Carousel(carousel, depth);
                        return;
                    case View camera when camera.GetType().Name == "ZXingScannerView":
                        // The ZXing stand-in's scanner view (this stand-in does not reference it).
                        bool Is(string property) => camera.GetType().GetProperty(property)?.GetValue(camera) as bool? == true;
                        Add("camera", (!Is("IsScanning") ? "off" : Is("IsAnalyzing") ? "scanning" : "on, not analyzing") + (Is("IsTorchOn") ? ", light on" : ""), camera, depth);
                        return;
                }

                IEnumerable<Element> children = ((IElementController)element).LogicalChildren;
                if (element is Grid)
                    children = children.OrderBy(c => Grid.GetRow(c)).ThenBy(c => Grid.GetColumn(c)).ToList();
                else
                    children = children.ToList();
                foreach (var child in children)
                    if (!(child is Page))
                        Walk(child, depth, tap, inRow);
            }

            void List(ListView list, int depth)
            {
                var state = lists.GetOrCreateValue(list);
                var cells = list.TemplatedItems;
                var count = cells.Count;
                // The offset is clamped so it always names a row. With 0 rows, Min(offset, -1) is
                // -1 and Max gives 0, so the loop below shows nothing. After rows are removed, an
                // offset past the end falls back to the last row.
                state.Offset = Math.Max(0, Math.Min(state.Offset, count - 1));
                var last = Math.Min(count, state.Offset + Rows);
                var info = Add("list", count == 0 ? "empty" : $"rows {state.Offset + 1}-{last} of {count}" + (list.IsRefreshing ? " (refreshing)" : ""), list, depth, numbered: false);
                if (last < count)
                    info.Scroll = () => state.Offset += Rows;
                var visible = new HashSet<Cell>();
                for (var i = state.Offset; i < last; i++)
                {
                    var cell = cells[i];
                    visible.Add(cell);
                    Row(list, i, cell, depth);
                }
                if (update)
                {
                    foreach (var cell in state.Visible.Where(c => !visible.Contains(c)).ToList())
                        list.SendCellDisappearing(cell);
                    foreach (var cell in visible.Where(c => !state.Visible.Contains(c)).ToList())
                    {
                        list.SendCellAppearing(cell);
                        Changed = true;
                    }
                    state.Visible = visible;
                }
                if (list.FooterElement != null)
                    Walk(list.FooterElement, depth, null, false);
            }

            void Row(ListView list, int index, Cell cell, int depth)
            {
                var texts = CellTexts(cell);
                var item = Add("row", string.Join(" | ", texts), cell, depth, cell.IsEnabled);
                item.Names.AddRange(texts);
                var view = (cell as ViewCell)?.View;
                var rowTap = view?.GestureRecognizers.OfType<TapGestureRecognizer>().FirstOrDefault();
                if (cell.IsEnabled)
                    item.Tap = rowTap != null ? () => rowTap.SendTapped(view) : (Action)(() => list.NotifyRowTapped(index, cell));
                if (view != null && view.IsVisible)
                {
                    if (update)
                        Changed |= EnsureRenderer(view);
                    foreach (var child in ((IElementController)view).LogicalChildren.ToList())
                        Walk(child, depth + 1, null, true);
                }
            }

            static List<string> CellTexts(Cell cell)
            {
                if (!(cell is ViewCell v) || v.View == null)
                    return new List<string>();
                var labels = Texts(v.View, onlyLabels: true);
                return labels.Count > 0 ? labels : Texts(v.View, onlyLabels: false);
            }

            // The visible labels' texts (or images' names) inside a view, in order.
            static List<string> Texts(Element element, bool onlyLabels)
            {
                var found = new List<string>();
                if (element is VisualElement visual && !visual.IsVisible)
                    return found;
                if (element is Label label)
                {
                    if (!string.IsNullOrEmpty(label.Text))
                        found.Add(label.Text);
                }
                else if (element is Image image && !onlyLabels)
                    found.Add(ImageName(image.Source));
                else
                {
                    IEnumerable<Element> children = ((IElementController)element).LogicalChildren;
                    if (element is Grid)
                        children = children.OrderBy(c => Grid.GetRow(c)).ThenBy(c => Grid.GetColumn(c));
                    foreach (var child in children.ToList())
                        found.AddRange(Texts(child, onlyLabels));
                }
                return found;
            }

            void Carousel(CarouselView carousel, int depth)
            {
                var items = (carousel.ItemsSource ?? new object[0]).Cast<object>().ToList();
                if (items.Count == 0)
                {
                    Add("carousel", "empty", carousel, depth);
                    return;
                }
                var position = Math.Max(0, Math.Min(carousel.Position, items.Count - 1));
                var views = carousels.GetOrCreateValue(carousel);
                var current = items[position];
                if (!views.TryGetValue(current, out var view))
                {
                    // Only the current item gets a view, made once and kept for that item, with a
                    // label of the item's text when there is no template. Android's CarouselView
                    // instead recycles views and can show parts of the items next to it.
                    view = carousel.ItemTemplate?.CreateContent() as View ?? new Label { Text = current?.ToString() };
                    view.BindingContext = current;
                    view.Parent = carousel;
                    views[current] = view;
                }
                var texts = Texts(view, onlyLabels: false);
                var item = Add($"carousel {position + 1}/{items.Count}", string.Join(" | ", texts), carousel, depth);
                item.Names.AddRange(texts);
                if (position + 1 < items.Count)
                    item.Scroll = () => carousel.Position = position + 1;
                if (update)
                    Changed |= EnsureRenderer(view);
                foreach (var child in ((IElementController)view).LogicalChildren.ToList())
                    Walk(child, depth + 1, null, true);
            }

            static string Quoted(string placeholder) => string.IsNullOrEmpty(placeholder) ? "" : $" \"{placeholder}\"";

            static string OrEmpty(string text) => string.IsNullOrEmpty(text) ? "(empty)" : text;
        }

        // A picture of the app's drawable resources (Resources/drawable*/NAME.*), or a file.
        static bool Exists(string file)
        {
            if (string.IsNullOrEmpty(file) || System.IO.Path.IsPathRooted(file))
                return System.IO.File.Exists(file);
            var resources = System.IO.Path.Combine(Android.App.Application.AppDirectory, "Resources");
            var name = System.IO.Path.GetFileNameWithoutExtension(file);
            return System.IO.Directory.Exists(resources) && System.IO.Directory.GetDirectories(resources, "drawable*")
                .SelectMany(System.IO.Directory.GetFiles)
                .Any(f => string.Equals(System.IO.Path.GetFileNameWithoutExtension(f), name, StringComparison.OrdinalIgnoreCase));
        }

        static string ImageName(ImageSource source)
        {
            switch (source)
            {
                case null: return null;
                // A file that matches no drawable resource and no existing file is still named,
                // marked "(missing)". Android would show nothing for it. Resource names are
                // matched without their extension and ignoring case.
                case FileImageSource file: return file.File + (Exists(file.File) ? "" : " (missing)");
                default: return "(picture)";
            }
        }
    }
}
