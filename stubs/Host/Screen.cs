// The phone's screen and touch, as text: prints the current page (title, labels, web view text,
// image sources, numbered list rows, photo tiles, map pins and buttons, the search bar or entry)
// and carries out one command a line: tab N, tap N, press N, type TEXT, slide V, back, quit.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using HtmlAgilityPack;
using Xamarin.Forms;
using Xamarin.Forms.Maps;

namespace Host
{
    public class Screen
    {
        readonly Application app;

        public Screen(Application app)
        {
            this.app = app;
        }

        TabbedPage Tabs { get { return app.MainPage as TabbedPage; } }

        NavigationPage Stack { get { return (Tabs != null ? Tabs.CurrentPage : app.MainPage) as NavigationPage; } }

        public Page Current { get { return Stack != null ? Stack.CurrentPage : app.MainPage; } }

        /// <summary>
        /// Carries out one command, waits for the app to settle, and answers the page as text;
        /// null after quit.
        /// </summary>
        public string Do(string line)
        {
            line = line.Trim();
            int space = line.IndexOf(' ');
            string verb = space < 0 ? line : line.Substring(0, space);
            string rest = space < 0 ? string.Empty : line.Substring(space + 1);
            if (verb == "quit")
                return null;
            string problem = Phone.Main.Invoke(() => Run(verb, rest));
            if (problem != null)
                return problem;
            return Show();
        }

        /// <summary>
        /// The current page as text, once loading has stopped.
        /// </summary>
        public string Show()
        {
            Phone.Main.WaitIdle();
            return Phone.Main.Invoke(() => Render(Current));
        }

        string Run(string verb, string rest)
        {
            int n;
            bool numbered = int.TryParse(rest, out n);
            switch (verb)
            {
                case "tab":
                    if (Tabs == null || !numbered || n < 1 || n > Tabs.Children.Count)
                        return "? no tab " + rest;
                    Tabs.CurrentPage = Tabs.Children[n - 1];
                    return null;
                case "tap":
                    return numbered ? Tap(n) : "? tap takes a number";
                case "press":
                    var buttons = Find<Button>(Current).ToList();
                    if (!numbered || n < 1 || n > buttons.Count)
                        return "? no button " + rest;
                    ((IButtonController)buttons[n - 1]).SendClicked();
                    return null;
                case "type":
                    var input = Find<InputView>(Current).FirstOrDefault(v => v is SearchBar || v is Entry);
                    if (input == null)
                        return "? nothing to type into";
                    input.Text = rest;
                    return null;
                case "slide":
                    var slider = Find<Slider>(Current).FirstOrDefault();
                    double value;
                    if (slider == null || !double.TryParse(rest, NumberStyles.Float, CultureInfo.InvariantCulture, out value))
                        return "? nothing to slide to " + rest;
                    slider.Value = value;
                    return null;
                case "back":
                    if (Stack == null || Stack.Navigation.NavigationStack.Count < 2)
                        return "? nothing to go back to";
                    Stack.PopAsync();
                    return null;
            }
            return "? commands: tab N, tap N, press N, type TEXT, slide V, back, quit";
        }

        /// <summary>
        /// Taps list row N, else photo tile N, else map pin N.
        /// </summary>
        string Tap(int n)
        {
            var list = Find<ListView>(Current).FirstOrDefault();
            if (list != null)
            {
                var rows = Rows(list);
                if (n < 1 || n > rows.Count)
                    return "? no row " + n;
                list.NotifyRowTapped(n - 1, rows[n - 1]);
                return null;
            }
            var tiles = Tiles(Current);
            if (tiles.Count > 0)
            {
                if (n < 1 || n > tiles.Count)
                    return "? no tile " + n;
                tiles[n - 1].GestureRecognizers.OfType<TapGestureRecognizer>().First().SendTapped(tiles[n - 1]);
                return null;
            }
            var map = Find<Map>(Current).FirstOrDefault();
            if (map != null && n >= 1 && n <= map.Pins.Count)
            {
                map.Pins[n - 1].SendClicked();
                return null;
            }
            return "? nothing to tap at " + n;
        }

        static List<Cell> Rows(ListView list)
        {
            var items = ((ITemplatedItemsView<Cell>)list).TemplatedItems;
            var rows = new List<Cell>();
            for (int i = 0; i < items.Count; i++)
                rows.Add(items[i]);
            return rows;
        }

        static List<View> Tiles(Element root)
        {
            return Find<View>(root).Where(v => v.GestureRecognizers.OfType<TapGestureRecognizer>().Any()).ToList();
        }

        /// <summary>
        /// The visible elements of type T under root, in screen order.
        /// </summary>
        static IEnumerable<T> Find<T>(Element root) where T : Element
        {
            var visual = root as VisualElement;
            if (visual != null && !visual.IsVisible)
                yield break;
            if (root is T)
                yield return (T)root;
            foreach (var child in ((IElementController)root).LogicalChildren)
                foreach (var found in Find<T>(child))
                    yield return found;
        }

        string Render(Page page)
        {
            var text = new StringBuilder();
            text.Append("=== ").Append(page.Title);
            if (Tabs != null)
                text.Append("   [tabs: ").Append(string.Join(" | ", Tabs.Children.Select((t, i) => (i + 1) + " " + t.Title + (t == Tabs.CurrentPage ? "*" : "")))).Append("]");
            text.AppendLine();
            int buttons = 0, tiles = 0;
            Render(page, text, ref buttons, ref tiles);
            return text.ToString().TrimEnd();
        }

        void Render(Element element, StringBuilder text, ref int buttons, ref int tiles)
        {
            var visual = element as VisualElement;
            if (visual != null && !visual.IsVisible)
                return;
            var view = element as View;
            if (view != null && view.GestureRecognizers.OfType<TapGestureRecognizer>().Any())
            {
                text.AppendLine("  tile " + (++tiles) + ": " + Describe(view));
                return;
            }
            if (element is Label && !string.IsNullOrEmpty(((Label)element).Text))
                text.AppendLine(((Label)element).Text);
            else if (element is WebView)
                text.AppendLine("web: " + WebText((WebView)element));
            else if (element is Image && ((Image)element).Source != null)
                text.AppendLine("image: " + Source(((Image)element).Source));
            else if (element is Button)
                text.AppendLine("[" + (++buttons) + "] " + ((Button)element).Text);
            else if (element is SearchBar)
                text.AppendLine("search: " + ((SearchBar)element).Text);
            else if (element is Entry)
                text.AppendLine("entry: " + ((Entry)element).Text);
            else if (element is Slider)
                text.AppendLine("slider: " + ((Slider)element).Value.ToString(CultureInfo.InvariantCulture) + " (" + ((Slider)element).Minimum + " to " + ((Slider)element).Maximum + ")");
            else if (element is ListView)
            {
                var rows = Rows((ListView)element);
                for (int i = 0; i < rows.Count; i++)
                    text.AppendLine("  " + (i + 1) + ". " + Describe(((ViewCell)rows[i]).View));
            }
            else if (element is Map)
            {
                var map = (Map)element;
                var region = map.VisibleRegion;
                if (region == null)
                    text.AppendLine("map: no region yet");
                else
                    text.AppendLine(string.Format(CultureInfo.InvariantCulture, "map: centre {0:0.0000}, {1:0.0000}, span {2:0.0000} x {3:0.0000} degrees",
                        region.Center.Latitude, region.Center.Longitude, region.LatitudeDegrees, region.LongitudeDegrees));
                for (int i = 0; i < map.Pins.Count; i++)
                    text.AppendLine(string.Format(CultureInfo.InvariantCulture, "  pin {0}: {1} ({2:0.0000}, {3:0.0000})",
                        i + 1, map.Pins[i].Label, map.Pins[i].Position.Latitude, map.Pins[i].Position.Longitude));
            }
            foreach (var child in ((IElementController)element).LogicalChildren)
                Render(child, text, ref buttons, ref tiles);
        }

        /// <summary>
        /// A row or tile on one line: its labels' texts, then its image.
        /// </summary>
        static string Describe(View view)
        {
            var parts = Find<Label>(view).Select(l => l.Text).Where(t => !string.IsNullOrEmpty(t)).ToList();
            parts.AddRange(Find<Image>(view).Where(i => i.Source != null).Select(i => "image " + Source(i.Source)));
            return string.Join(" | ", parts);
        }

        static string Source(ImageSource source)
        {
            if (source is UriImageSource)
                return ((UriImageSource)source).Uri.ToString();
            if (source is FileImageSource)
                return ((FileImageSource)source).File;
            return source.ToString();
        }

        static string WebText(WebView web)
        {
            var html = web.Source as HtmlWebViewSource;
            if (html == null)
                return web.Source is UrlWebViewSource ? ((UrlWebViewSource)web.Source).Url : string.Empty;
            var document = new HtmlDocument();
            document.LoadHtml(html.Html ?? string.Empty);
            return HtmlEntity.DeEntitize(document.DocumentNode.InnerText).Trim();
        }
    }
}
