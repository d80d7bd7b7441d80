// Stand-in for the phone's screen and touch (the renderers of Xamarin.Forms.Platform.Android), in
// text: prints the page on top with numbered lines for what can be read or touched, and runs the
// commands tap N, type N text and back. Alerts and action sheets are printed and answered by the
// next command. A web view loads its URL as the phone's does. Runs on the launcher's UI thread only.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using CocosSharp;
using Newtonsoft.Json.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Norvezo.Droid
{
    /// <summary>
    /// Render follows the pages from the top modal page or the main page down to the one on top,
    /// marks them platform-enabled, sends Appearing and Disappearing as that set changes, and
    /// rebuilds the printed text together with a list of lines whose tap and type actions Execute
    /// runs later by number, so a number always refers to the last render. Alerts, action sheets
    /// and prompts reach the queue of choices through MessagingCenter only between Attach and
    /// Detach. While a choice waits, Execute takes every command as its answer, and the first
    /// waiting choice is printed below the page. The text goes to the launcher only when it differs
    /// from the last one printed.
    /// </summary>
    internal sealed class Screen
    {
        sealed class Line
        {
            public string Text;
            public Action Tap;
            public Action<string> Type;
        }

        // An alert, action sheet, prompt or picker waiting for the next command as its answer.
        sealed class Choice
        {
            public string Kind;
            public string Title;
            public string Message;
            public List<string> Options = new List<string>();
            public Action<int> Pick;
            public Action<string> Text;
        }

        // A web view's page: the URL it loaded, and what the screen shows of it.
        sealed class WebPage
        {
            public string Url;
            public string Shown;
        }

        const string Help = Launcher.Help;
        static readonly HttpClient s_http = new HttpClient();

        readonly Launcher _launcher;
        readonly UiLoop _loop;
        readonly List<Choice> _choices = new List<Choice>();
        readonly ConditionalWeakTable<ItemsView, Dictionary<object, View>> _itemViews = new ConditionalWeakTable<ItemsView, Dictionary<object, View>>();
        readonly ConditionalWeakTable<WebView, WebPage> _webPages = new ConditionalWeakTable<WebView, WebPage>();
        List<Line> _lines = new List<Line>();
        List<Page> _shown = new List<Page>();
        StringBuilder _text;
        string _printed = "";
        int _quiet;

        public Screen(Launcher launcher, UiLoop loop)
        {
            _launcher = launcher;
            _loop = loop;
        }

        public string Text => Volatile.Read(ref _printed);

        public bool HasPendingChoice => _choices.Count > 0;

        public void Attach()
        {
            MessagingCenter.Subscribe<Page, AlertArguments>(this, Page.AlertSignalName, (page, args) => OnAlert(args));
            MessagingCenter.Subscribe<Page, ActionSheetArguments>(this, Page.ActionSheetSignalName, (page, args) => OnActionSheet(args));
            MessagingCenter.Subscribe<Page, PromptArguments>(this, Page.PromptSignalName, (page, args) => OnPrompt(args));
        }

        public void Detach()
        {
            MessagingCenter.Unsubscribe<Page, AlertArguments>(this, Page.AlertSignalName);
            MessagingCenter.Unsubscribe<Page, ActionSheetArguments>(this, Page.ActionSheetSignalName);
            MessagingCenter.Unsubscribe<Page, PromptArguments>(this, Page.PromptSignalName);
        }

        Application App => _launcher.FormsApplication ?? Application.Current;

        // The page whose content is shown: the top modal page or the main page, through the
        // current page of navigation and tabbed pages, to the detail of a flyout page.
        public Page TopPage()
        {
            var chain = Chain();
            return chain.Count > 0 ? chain[chain.Count - 1] : null;
        }

        Page Root()
        {
            var main = App?.MainPage;
            if (main == null)
            {
                return null;
            }

            var modals = main.Navigation.ModalStack;
            return modals.Count > 0 ? modals[modals.Count - 1] : main;
        }

        List<Page> Chain()
        {
            var chain = new List<Page>();
            var page = Root();
            while (page != null)
            {
                chain.Add(page);
                switch (page)
                {
                    case NavigationPage navigation:
                        page = navigation.CurrentPage;
                        break;
                    case TabbedPage tabbed:
                        page = tabbed.CurrentPage;
                        break;
                    case FlyoutPage flyout:
                        page = flyout.Detail;
                        break;
                    default:
                        page = null;
                        break;
                }
            }

            return chain;
        }

        public void Render()
        {
            string text;
            try
            {
                text = Build();
            }
            catch (Exception e)
            {
                // A view that fails to show (a bad template or binding) would crash the phone; here
                // the screen says so once and goes on.
                _lines = new List<Line>();
                text = "=== (the screen failed: " + e.GetType().Name + ": " + e.Message + ") ===" + System.Environment.NewLine;
                if (text != _printed)
                {
                    Console.Error.WriteLine("The screen failed: " + e);
                }
            }

            if (text != _printed)
            {
                Volatile.Write(ref _printed, text);
                _launcher.Write(text);
                _loop.Touch();
            }
        }

        string Build()
        {
            var main = App?.MainPage;
            if (main != null)
            {
                EnablePlatform(main);
                foreach (var modal in main.Navigation.ModalStack)
                {
                    EnablePlatform(modal);
                }
            }

            var chain = Chain();
            UpdateAppearing(chain);

            _text = new StringBuilder();
            _lines = new List<Line>();
            if (chain.Count == 0)
            {
                _text.AppendLine("=== (nothing on screen) ===");
            }
            else
            {
                var top = chain[chain.Count - 1];
                _text.AppendLine("=== " + top.GetType().Name + (string.IsNullOrEmpty(top.Title) ? "" : ": " + top.Title) + " ===");
                if (top.IsBusy)
                {
                    _text.AppendLine("    (busy)");
                }

                foreach (var page in chain)
                {
                    DescribeContainer(page);
                }

                foreach (var item in chain.SelectMany(p => p.ToolbarItems))
                {
                    var toolbarItem = item;
                    Add("Toolbar: " + toolbarItem.Text, tap: () => ((IMenuItemController)toolbarItem).Activate());
                }

                if (top is ContentPage content && content.Content != null)
                {
                    Walk(content.Content);
                }
            }

            if (_choices.Count > 0)
            {
                DescribeChoice(_choices[0]);
            }

            return _text.ToString();
        }

        static void EnablePlatform(Page page)
        {
            // A page on screen has a renderer: alerts it asked for before now are shown.
            page.IsPlatformEnabled = true;
            switch (page)
            {
                case NavigationPage navigation:
                    foreach (var child in navigation.Navigation.NavigationStack)
                    {
                        EnablePlatform(child);
                    }

                    break;
                case MultiPage<Page> multi:
                    foreach (var child in multi.Children)
                    {
                        EnablePlatform(child);
                    }

                    break;
                case FlyoutPage flyout:
                    if (flyout.Flyout != null)
                    {
                        EnablePlatform(flyout.Flyout);
                    }

                    if (flyout.Detail != null)
                    {
                        EnablePlatform(flyout.Detail);
                    }

                    break;
            }
        }

        void UpdateAppearing(List<Page> chain)
        {
            var shown = new List<Page>(chain);
            foreach (var page in chain.OfType<FlyoutPage>())
            {
                if (page.IsPresented && page.Flyout != null)
                {
                    shown.Add(page.Flyout);
                }
            }

            foreach (var page in _shown)
            {
                if (!shown.Contains(page))
                {
                    page.SendDisappearing();
                }
            }

            _shown = shown;
            foreach (var page in shown)
            {
                page.SendAppearing();
            }
        }

        void DescribeContainer(Page page)
        {
            if (page is TabbedPage tabbed)
            {
                foreach (var child in tabbed.Children)
                {
                    var tab = child;
                    Add("Tab: " + TabTitle(tab) + (tab == tabbed.CurrentPage ? " *" : ""), tap: () => tabbed.CurrentPage = tab);
                }
            }
            else if (page is FlyoutPage flyout)
            {
                Add("Menu: " + (flyout.IsPresented ? "open" : "closed"), tap: () => flyout.IsPresented = !flyout.IsPresented);
                if (flyout.IsPresented && flyout.Flyout is ContentPage menu && menu.Content != null)
                {
                    Walk(menu.Content);
                    _text.AppendLine("    ---");
                }
            }
        }

        // A tab shows its page's title and icon; a navigation page without a title shows its root's.
        static string TabTitle(Page tab)
        {
            var title = tab.Title;
            if (string.IsNullOrEmpty(title) && tab is NavigationPage navigation)
            {
                title = navigation.RootPage?.Title;
            }

            if (tab.IconImageSource != null && !tab.IconImageSource.IsEmpty)
            {
                title = (title + " (icon " + SourceText(tab.IconImageSource) + ")").Trim();
            }

            return string.IsNullOrEmpty(title) ? tab.GetType().Name : title;
        }

        void Add(string text, Action tap = null, Action<string> type = null)
        {
            _lines.Add(new Line { Text = text, Tap = tap, Type = type });
            _text.AppendLine(_lines.Count.ToString().PadLeft(3) + ". " + OneLine(text));
        }

        static string OneLine(string text)
        {
            return (text ?? "").Replace("\r", "").Replace("\n", " / ");
        }

        // The visual tree, skipping what is not visible. The screen does no layout, so it cannot
        // tell how far a view slid: a view moved off its place (MapView slides its panels away to
        // hide them) is taken as off the page.
        void Walk(Element element)
        {
            if (element is VisualElement visual && (!visual.IsVisible || visual.TranslationX != 0 || visual.TranslationY != 0))
            {
                return;
            }

            switch (element)
            {
                case Label label:
                    var labelText = LabelText(label);
                    if (HasTap(label))
                    {
                        Add("Label: " + labelText + " (tap)", tap: () => Tap(label));
                    }
                    else if (_quiet == 0 && !string.IsNullOrWhiteSpace(labelText))
                    {
                        Add("Label: " + labelText);
                    }

                    return;
                case Button button:
                    var buttonText = button.ImageSource == null ? button.Text : (button.Text + " (image " + SourceText(button.ImageSource) + ")").Trim();
                    Add("Button: " + buttonText + Disabled(button), tap: () => button.SendClicked());
                    return;
                case ImageButton imageButton:
                    Add("ImageButton: " + SourceText(imageButton.Source) + Disabled(imageButton), tap: () => imageButton.SendClicked());
                    return;
                case SearchBar searchBar:
                    Add("SearchBar [" + searchBar.Placeholder + "]: " + searchBar.Text, type: text =>
                    {
                        searchBar.Text = text;
                        searchBar.OnSearchButtonPressed();
                    });
                    return;
                case Entry entry:
                    var shown = entry.IsPassword ? new string('*', (entry.Text ?? "").Length) : entry.Text;
                    // Typing here sets Text in one step. On the phone the keyboard changes the
                    // text a letter at a time, and its return key raises Completed, which this
                    // screen never sends.
                    Add("Entry [" + entry.Placeholder + "]: " + shown + Disabled(entry), type: text => entry.Text = text);
                    return;
                case Editor editor:
                    Add("Editor [" + editor.Placeholder + "]: " + editor.Text + Disabled(editor), type: text => editor.Text = text);
                    return;
                case Picker picker:
                    // The phone opens a dialog listing the items. Here a tap queues a PICKER
                    // choice, and the next command answers it.
                    Add("Picker [" + picker.Title + "]: " + (picker.SelectedIndex >= 0 && picker.SelectedIndex < picker.Items.Count ? picker.Items[picker.SelectedIndex] : ""), tap: () => ChoosePickerItem(picker));
                    return;
                case Switch toggle:
                    Add("Switch: " + (toggle.IsToggled ? "on" : "off"), tap: () => toggle.IsToggled = !toggle.IsToggled);
                    return;
                case CheckBox checkBox:
                    Add("CheckBox: " + (checkBox.IsChecked ? "checked" : "unchecked"), tap: () => checkBox.IsChecked = !checkBox.IsChecked);
                    return;
                case DatePicker datePicker:
                    // The phone opens a calendar dialog. Here the typed text goes through
                    // DateTime.Parse in the current culture, so text it cannot read throws a
                    // FormatException instead of leaving the date as it was.
                    Add("DatePicker: " + datePicker.Date.ToString(datePicker.Format), type: text => datePicker.Date = DateTime.Parse(text));
                    return;
                case ActivityIndicator indicator:
                    if (indicator.IsRunning)
                    {
                        Add("ActivityIndicator: running");
                    }

                    return;
                case Image image:
                    if (HasTap(image))
                    {
                        Add("Image: " + SourceText(image.Source) + " (tap)", tap: () => Tap(image));
                    }
                    else if (_quiet == 0 && image.Source != null)
                    {
                        Add("Image: " + SourceText(image.Source));
                    }

                    return;
                case WebView webView:
                    Add("WebView: " + WebText(webView));
                    return;
                case CocosSharpView map:
                    WalkMap(map);
                    return;
                case ListView list:
                    WalkList(list);
                    return;
                case ItemsView items:
                    WalkItems(items);
                    return;
            }

            if (element is View view && HasTap(view))
            {
                // A tappable view is one line; inside it only what can be touched gets its own.
                Add("Tap: " + Summary(view), tap: () => Tap(view));
                _quiet++;
                WalkChildren(element);
                _quiet--;
                return;
            }

            WalkChildren(element);
        }

        void WalkChildren(Element element)
        {
            foreach (var child in ((IElementController)element).LogicalChildren.ToList())
            {
                Walk(child);
            }
        }

        void WalkList(ListView list)
        {
            if (list.Header is View header)
            {
                Walk(header);
            }
            else if (list.Header is string headerText)
            {
                Add("Label: " + headerText);
            }

            if (list.IsRefreshing)
            {
                Add("ListView: refreshing");
            }
            else if (list.IsPullToRefreshEnabled && list.RefreshAllowed)
            {
                // On the phone a refresh starts with a downward swipe of the list. Here tapping
                // this line calls BeginRefresh directly.
                Add("ListView: pull to refresh", tap: () => list.BeginRefresh());
            }

            // Every row is listed, not just the rows that would fit on the phone's screen, because
            // no layout or scrolling takes place. WalkItems lists all items the same way.
            var items = ((ITemplatedItemsView<Cell>)list).TemplatedItems;
            if (list.IsGroupingEnabled)
            {
                for (var g = 0; g < items.Count; g++)
                {
                    var group = items.GetGroup(g);
                    var heading = group.HeaderContent != null ? CellText(group.HeaderContent) : group.BindingContext?.ToString();
                    Add("Group: " + heading);
                    for (var r = 0; r < group.Count; r++)
                    {
                        AddRow(list, g, r, group[r]);
                    }
                }
            }
            else
            {
                for (var r = 0; r < items.Count; r++)
                {
                    AddRow(list, 0, r, items[r]);
                }
            }

            if (list.Footer is View footer)
            {
                Walk(footer);
            }
        }

        void AddRow(ListView list, int group, int row, Cell cell)
        {
            var view = (cell as ViewCell)?.View;
            var selected = list.SelectedItem != null && Equals(list.SelectedItem, cell.BindingContext) ? " *" : "";
            Add("  Row: " + CellText(cell) + selected, tap: () =>
            {
                var tappable = view != null ? FindTappable(view) : null;
                if (tappable != null)
                {
                    Tap(tappable);
                }
                else
                {
                    list.NotifyRowTapped(group, row, cell);
                }
            }, type: cell is EntryCell entryCell ? text => entryCell.Text = text : (Action<string>)null);
            AddRowButtons(view);
        }

        // The buttons inside a row, each on a line of its own that tap presses.
        void AddRowButtons(Element element)
        {
            foreach (var child in element == null ? new List<Element>() : ((IElementController)element).LogicalChildren.ToList())
            {
                if (child is Button || child is ImageButton)
                {
                    Walk(child);
                }
                else if (!(child is VisualElement visual) || visual.IsVisible)
                {
                    AddRowButtons(child);
                }
            }
        }

        // The map's art, which no file here holds: its four quadrant images draw the booths of the
        // app's map data (Resources/map.json) at 3.124 px a unit from the art's lower-left corner,
        // the corner of the lower-left quadrant. The screen lists the booths within the scene's
        // visible bounds, marks those under a pin, and gives the route drawn as the booths and
        // points it passes; tapping a booth touches the map there, as a finger would.
        const string MapCorner = "mapa_asset_multi-03.png";
        const float MapScale = 3.124f;
        static readonly Lazy<List<(string Booth, CCPoint At)>> s_mapPoints = new Lazy<List<(string, CCPoint)>>(() =>
        {
            using (var reader = new StreamReader(typeof(Norvezo.PathHelper).Assembly.GetManifestResourceStream("Norvezo.Resources.map.json")))
            {
                return JObject.Parse(reader.ReadToEnd())["vertices"].Select(v => ((string)v["booth"], new CCPoint((float)v["x"], (float)v["y"]))).ToList();
            }
        });

        void WalkMap(CocosSharpView view)
        {
            var scene = view.GameView?.RunningScene;
            var nodes = scene?.Children.SelectMany(layer => layer.Children).ToList() ?? new List<CCNode>();
            var corner = nodes.OfType<CCSprite>().FirstOrDefault(sprite => sprite.TextureName == MapCorner);
            if (corner == null)
            {
                return;
            }

            var pins = nodes.OfType<CCSprite>().Where(sprite => sprite.TextureName == "pin").Select(pin => pin.Parent.ConvertToWorldspace(pin.Position)).ToList();
            foreach (var (booth, at) in s_mapPoints.Value.Where(point => point.Booth != null))
            {
                var onScreen = corner.ConvertToWorldspace(new CCPoint(at.X * MapScale, at.Y * MapScale));
                if (scene.VisibleBoundsWorldspace.ContainsPoint(onScreen))
                {
                    var pinned = pins.Any(pin => Math.Abs(pin.X - onScreen.X) < 1 && Math.Abs(pin.Y - onScreen.Y) < 1) ? " (pinned)" : "";
                    Add("Booth: " + booth + pinned, tap: () =>
                    {
                        view.GameView.DispatchTouches(new List<CCTouch> { new CCTouch(onScreen) }, CCTouchPhase.Began);
                        view.GameView.DispatchTouches(new List<CCTouch> { new CCTouch(onScreen) }, CCTouchPhase.Ended);
                    });
                }
            }

            foreach (var route in nodes.OfType<CCDrawNode>())
            {
                var segments = route.Segments;
                if (segments.Count == 0)
                {
                    continue;
                }

                var origin = corner.ConvertToWorldspace(CCPoint.Zero);
                var points = segments.Select(segment => segment.From).Concat(new[] { segments.Last().To }).Select(point =>
                {
                    var world = route.ConvertToWorldspace(point);
                    var at = new CCPoint((world.X - origin.X) / MapScale, (world.Y - origin.Y) / MapScale);
                    var booth = s_mapPoints.Value.FirstOrDefault(p => p.Booth != null && Math.Abs(p.At.X - at.X) < 0.05 && Math.Abs(p.At.Y - at.Y) < 0.05).Booth;
                    return booth ?? "(" + at.X.ToString("0.#", System.Globalization.CultureInfo.InvariantCulture) + "; " + at.Y.ToString("0.#", System.Globalization.CultureInfo.InvariantCulture) + ")";
                });
                Add("Route: " + string.Join(" > ", points));
            }
        }

        void WalkItems(ItemsView itemsView)
        {
            var structured = itemsView as StructuredItemsView;
            if (structured?.Header is View header)
            {
                Walk(header);
            }

            var source = itemsView.ItemsSource?.Cast<object>().ToList() ?? new List<object>();
            if (source.Count == 0)
            {
                if (itemsView.EmptyView is View emptyView)
                {
                    Walk(emptyView);
                }
                else if (itemsView.EmptyView != null)
                {
                    Add("Label: " + itemsView.EmptyView);
                }
            }

            var grouped = itemsView is GroupableItemsView groupable && groupable.IsGrouped;
            foreach (var entry in source)
            {
                if (grouped && entry is IEnumerable group && !(entry is string))
                {
                    var heading = ItemView(itemsView, entry, ((GroupableItemsView)itemsView).GroupHeaderTemplate);
                    Add("Group: " + (heading != null ? Summary(heading) : entry.ToString()));
                    foreach (var item in group)
                    {
                        AddItem(itemsView, item);
                    }
                }
                else
                {
                    AddItem(itemsView, entry);
                }
            }

            if (structured?.Footer is View footer)
            {
                Walk(footer);
            }
        }

        void AddItem(ItemsView itemsView, object item)
        {
            if (item == null)
            {
                return;
            }

            var view = ItemView(itemsView, item, itemsView.ItemTemplate);
            var mark = "";
            if (itemsView is Xamarin.Forms.CarouselView carousel && Equals(carousel.CurrentItem, item))
            {
                mark = " *";
            }
            else if (itemsView is SelectableItemsView selectable && (Equals(selectable.SelectedItem, item) || (selectable.SelectedItems?.Contains(item) ?? false)))
            {
                mark = " *";
            }

            Add("  Item: " + (view != null ? Summary(view) : item.ToString()) + mark, tap: () =>
            {
                var tappable = view != null ? FindTappable(view) : null;
                if (tappable != null)
                {
                    Tap(tappable);
                }
                else if (itemsView is SelectableItemsView selectable)
                {
                    if (selectable.SelectionMode == SelectionMode.Single)
                    {
                        selectable.SelectedItem = item;
                    }
                    else if (selectable.SelectionMode == SelectionMode.Multiple)
                    {
                        if (!selectable.SelectedItems.Remove(item))
                        {
                            selectable.SelectedItems.Add(item);
                        }
                    }
                }
                else if (itemsView is Xamarin.Forms.CarouselView carousel)
                {
                    carousel.CurrentItem = item;
                }
            });
            AddRowButtons(view);
        }

        // The view an item template makes for an item, kept while the item stays in the list.
        View ItemView(ItemsView itemsView, object item, DataTemplate template)
        {
            if (template == null || item == null)
            {
                return null;
            }

            var cache = _itemViews.GetOrCreateValue(itemsView);
            if (cache.TryGetValue(item, out var view))
            {
                return view;
            }

            var chosen = template is DataTemplateSelector selector ? selector.SelectTemplate(item, itemsView) : template;
            var content = chosen?.CreateContent();
            view = content as View ?? (content as ViewCell)?.View;
            if (view != null)
            {
                view.BindingContext = item;
                view.Parent = itemsView;
                cache[item] = view;
            }

            return view;
        }

        static string Disabled(VisualElement element)
        {
            return element.IsEnabled ? "" : " (disabled)";
        }

        // An HTML label is shown as the phone renders it: its text without tags.
        static string LabelText(Label label)
        {
            if (label.TextType == TextType.Html && label.Text != null)
            {
                return HtmlText(label.Text);
            }

            return label.FormattedText != null ? label.FormattedText.ToString() : label.Text;
        }

        static string CellText(Cell cell)
        {
            switch (cell)
            {
                case TextCell text:
                    return string.IsNullOrEmpty(text.Detail) ? text.Text : text.Text + " - " + text.Detail;
                case SwitchCell toggle:
                    return toggle.Text + ": " + (toggle.On ? "on" : "off");
                case EntryCell entry:
                    return entry.Label + ": " + entry.Text;
                case ViewCell viewCell when viewCell.View != null:
                    return Summary(viewCell.View);
                default:
                    return cell?.BindingContext?.ToString() ?? "";
            }
        }

        static string SourceText(ImageSource source)
        {
            switch (source)
            {
                case null:
                    return "(none)";
                case FileImageSource file:
                    return file.File;
                case UriImageSource uri:
                    return uri.Uri?.ToString();
                case FontImageSource font:
                    return "glyph " + font.Glyph;
                default:
                    return "(" + source.GetType().Name + ")";
            }
        }

        static string HtmlText(string html)
        {
            return Regex.Replace(System.Net.WebUtility.HtmlDecode(Regex.Replace(html, "<[^>]*>", " ")), @"\s+", " ").Trim();
        }

        // A URL source loads as on the phone: Navigating, then the page, then Navigated with the
        // result; the line gives the URL and the page's text, or the failure.
        string WebText(WebView webView)
        {
            var source = webView.Source;
            switch (source)
            {
                case UrlWebViewSource url when !string.IsNullOrEmpty(url.Url):
                    var page = _webPages.GetOrCreateValue(webView);
                    if (page.Url != url.Url)
                    {
                        page.Url = url.Url;
                        page.Shown = "(loading)";
                        var navigating = new WebNavigatingEventArgs(WebNavigationEvent.NewPage, url, url.Url);
                        webView.SendNavigating(navigating);
                        if (!navigating.Cancel)
                        {
                            Load(webView, page, url);
                        }
                    }

                    return url.Url + " | " + page.Shown;
                case HtmlWebViewSource html:
                    var head = OneLine(html.Html ?? "");
                    return "html " + (head.Length > 80 ? head.Substring(0, 80) + "..." : head);
                default:
                    return "(none)";
            }
        }

        async void Load(WebView webView, WebPage page, UrlWebViewSource source)
        {
            var url = page.Url;
            var result = WebNavigationResult.Success;
            string shown;
            try
            {
                // Unlike the phone's web view, the page is fetched with a plain GET, no script
                // runs and no style applies. The screen shows the response with its tags replaced
                // by spaces.
                shown = HtmlText(await s_http.GetStringAsync(url));
            }
            catch (Exception e)
            {
                shown = "(failed: " + e.Message + ")";
                result = WebNavigationResult.Failure;
            }

            // Back on the UI thread; a page that another URL replaced meanwhile is dropped.
            if (page.Url == url)
            {
                page.Shown = shown;
                webView.SendNavigated(new WebNavigatedEventArgs(WebNavigationEvent.NewPage, source, url, result));
            }
        }

        // The texts inside a view, in order: what one line says for a row or a tappable view.
        static string Summary(View view)
        {
            var parts = new List<string>();
            Collect(view, parts);
            if (parts.Count == 0)
            {
                return "(" + view.GetType().Name + ")";
            }

            return string.Join(" | ", parts);
        }

        static void Collect(Element element, List<string> parts)
        {
            if (element is VisualElement visual && !visual.IsVisible)
            {
                return;
            }

            switch (element)
            {
                case Label label:
                    var text = LabelText(label);
                    if (!string.IsNullOrWhiteSpace(text))
                    {
                        parts.Add(OneLine(text));
                    }

                    return;
                case Button button:
                    if (!string.IsNullOrWhiteSpace(button.Text))
                    {
                        parts.Add("[" + button.Text + "]");
                    }

                    return;
                case Entry entry:
                    parts.Add("[" + entry.Placeholder + ": " + entry.Text + "]");
                    return;
                case Image image:
                    if (image.Source != null)
                    {
                        parts.Add("image " + SourceText(image.Source));
                    }

                    return;
            }

            foreach (var child in ((IElementController)element).LogicalChildren)
            {
                Collect(child, parts);
            }
        }

        static bool HasTap(View view)
        {
            return view.GestureRecognizers.OfType<TapGestureRecognizer>().Any();
        }

        static View FindTappable(View view)
        {
            if (!view.IsVisible)
            {
                return null;
            }

            if (HasTap(view))
            {
                return view;
            }

            foreach (var child in ((IElementController)view).LogicalChildren.OfType<View>())
            {
                var found = FindTappable(child);
                if (found != null)
                {
                    return found;
                }
            }

            return null;
        }

        static void Tap(View view)
        {
            if (!view.IsEnabled)
            {
                return;
            }

            foreach (var recognizer in view.GestureRecognizers.OfType<TapGestureRecognizer>().ToList())
            {
                recognizer.SendTapped(view);
            }
        }

        public void Execute(string command)
        {
            command = (command ?? "").Trim();
            if (_choices.Count > 0)
            {
                AnswerChoice(command);
                return;
            }

            var parts = command.Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
            var verb = parts.Length > 0 ? parts[0].ToLowerInvariant() : "";
            switch (verb)
            {
                case "tap":
                    var tapLine = LineAt(parts);
                    if (tapLine == null)
                    {
                        return;
                    }

                    if (tapLine.Tap == null)
                    {
                        _launcher.Write("Line " + parts[1] + " cannot be tapped.");
                        return;
                    }

                    tapLine.Tap();
                    return;
                case "type":
                    var typeLine = LineAt(parts);
                    if (typeLine == null)
                    {
                        return;
                    }

                    if (typeLine.Type == null)
                    {
                        _launcher.Write("Line " + parts[1] + " takes no text.");
                        return;
                    }

                    typeLine.Type(parts.Length > 2 ? parts[2] : "");
                    return;
                case "back":
                    Back();
                    return;
                default:
                    _launcher.Write(Help);
                    return;
            }
        }

        Line LineAt(string[] parts)
        {
            if (parts.Length < 2 || !int.TryParse(parts[1], out var number) || number < 1 || number > _lines.Count)
            {
                _launcher.Write("No such line. " + Help);
                return null;
            }

            return _lines[number - 1];
        }

        void Back()
        {
            var main = App?.MainPage;
            if (main == null)
            {
                return;
            }

            var modals = main.Navigation.ModalStack;
            if (modals.Count > 0)
            {
                if (!modals[modals.Count - 1].SendBackButtonPressed())
                {
                    main.Navigation.PopModalAsync();
                }

                return;
            }

            // On the phone, a back press that the main page does not handle finishes the activity.
            // Here the app keeps running and only this message is printed.
            if (!main.SendBackButtonPressed())
            {
                _launcher.Write("BACK: nothing to go back to; the app would close.");
            }
        }

        void OnAlert(AlertArguments args)
        {
            var choice = new Choice { Kind = "ALERT", Title = args.Title, Message = args.Message };
            if (args.Accept != null)
            {
                choice.Options.Add(args.Accept);
            }

            if (args.Cancel != null)
            {
                choice.Options.Add(args.Cancel);
            }

            if (args.Accept != null && args.Cancel != null)
            {
                choice.Pick = i => args.SetResult(i == 0);
            }
            else
            {
                // One button: any line closes it.
                var accepts = args.Accept != null;
                choice.Text = _ => args.SetResult(accepts);
            }

            _choices.Add(choice);
        }

        void OnActionSheet(ActionSheetArguments args)
        {
            var choice = new Choice { Kind = "ACTION SHEET", Title = args.Title };
            if (args.Buttons != null)
            {
                choice.Options.AddRange(args.Buttons.Where(b => b != null));
            }

            if (args.Destruction != null)
            {
                choice.Options.Add(args.Destruction);
            }

            if (args.Cancel != null)
            {
                choice.Options.Add(args.Cancel);
            }

            choice.Pick = i => args.SetResult(choice.Options[i]);
            _choices.Add(choice);
        }

        void OnPrompt(PromptArguments args)
        {
            var choice = new Choice { Kind = "PROMPT", Title = args.Title, Message = args.Message + " (type the answer; an empty line cancels)" };
            choice.Text = text => args.SetResult(string.IsNullOrEmpty(text) ? null : text);
            _choices.Add(choice);
        }

        void ChoosePickerItem(Picker picker)
        {
            var choice = new Choice { Kind = "PICKER", Title = picker.Title };
            choice.Options.AddRange(picker.Items);
            choice.Pick = i => picker.SelectedIndex = i;
            _choices.Add(choice);
        }

        void DescribeChoice(Choice choice)
        {
            _text.AppendLine("--- " + choice.Kind + (string.IsNullOrEmpty(choice.Title) ? "" : ": " + choice.Title) + " ---");
            if (!string.IsNullOrEmpty(choice.Message))
            {
                _text.AppendLine("    " + OneLine(choice.Message));
            }

            for (var i = 0; i < choice.Options.Count; i++)
            {
                _text.AppendLine((i + 1).ToString().PadLeft(3) + ") " + choice.Options[i]);
            }

            _text.AppendLine(choice.Pick != null ? "    (answer with a number or an option's text)" : "    (any line answers)");
        }

        void AnswerChoice(string answer)
        {
            var choice = _choices[0];
            if (choice.Pick == null)
            {
                _choices.RemoveAt(0);
                choice.Text(answer);
                return;
            }

            var index = -1;
            if (int.TryParse(answer, out var number) && number >= 1 && number <= choice.Options.Count)
            {
                index = number - 1;
            }
            else
            {
                index = choice.Options.FindIndex(o => string.Equals(o, answer, StringComparison.OrdinalIgnoreCase));
            }

            if (index < 0)
            {
                _launcher.Write("Answer with 1-" + choice.Options.Count + " or an option's text.");
                return;
            }

            _choices.RemoveAt(0);
            choice.Pick(index);
        }
    }
}
