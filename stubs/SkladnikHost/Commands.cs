// Stands in for the Android head and Xamarin.Forms' platform: a user's taps, typing, swipes and scans as typed commands.
using System;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using DevExpress.XamarinForms.CollectionView;
using DevExpress.XamarinForms.Editors;
using Xamarin.Forms;

namespace Torravio.Skladnik.Host
{
    static class Commands
    {
        public static void Run(string line)
        {
            int sp = line.IndexOf(' ');
            string verb = sp < 0 ? line : line[..sp], arg = sp < 0 ? "" : line[(sp + 1)..].Trim();
            switch (verb)
            {
                case "show": break;
                case "go": Async(() => Go(arg)); break;
                case "tap": Tap(arg); break;
                case "row": Row(arg); break;
                case "swipe": Swipe(arg); break;
                case "type": Type(arg); break;
                case "pick": Pick(arg); break;
                case "refresh":
                    var rv = Screen.Visible(Screen.Page).OfType<RefreshView>().FirstOrDefault() ?? throw new CommandException("nothing to refresh");
                    rv.IsRefreshing = true;
                    break;
                case "scan": Program.Reader.Scan(arg); break;
                default: throw new CommandException($"unknown command '{verb}'");
            }
        }

        static async void Async(Func<Task> run)
        {
            try { await run(); }
            catch (Exception e) { Program.Error(e); }
        }

        static Task Go(string route)
        {
            var shell = Shell.Current;
            if (route == "back") return shell.GoToAsync("..");
            var item = Screen.Flyout().FirstOrDefault(e => Screen.Title(e) == route);
            if (item != null) return ((IShellController)shell).OnFlyoutItemSelectedAsync(item);
            bool root = route.IndexOfAny(new[] { '/', '?' }) < 0 && shell.Items.Any(i => i.Route == route
                || i.Items.Any(s => s.Route == route || s.Items.Any(c => c.Route == route)));
            return shell.GoToAsync(root ? "//" + route : route);
        }

        static void Tap(string text)
        {
            var page = Screen.Page;
            var tool = page.ToolbarItems.FirstOrDefault(t => Screen.Names(t, t.Text, text));
            if (tool != null)
            {
                if (!tool.IsEnabled) throw new CommandException($"'{text}' is disabled");
                ((IMenuItemController)tool).Activate();
                return;
            }
            var button = Screen.Visible(page).FirstOrDefault(e => IsButton(e, text));
            if (button != null) { Press(button); return; }
            var menu = Screen.Flyout().FirstOrDefault(e => Screen.Title(e) == text) ?? throw new CommandException($"no button '{text}'");
            Async(() => ((IShellController)Shell.Current).OnFlyoutItemSelectedAsync(menu));
        }

        static bool IsButton(Element e, string text) =>
            e is Button b && Screen.Names(b, b.Text, text) || e is SimpleButton s && Screen.Names(s, s.Text, text);

        static void Press(Element e)
        {
            if (e is VisualElement { IsEnabled: false }) throw new CommandException("the button is disabled");
            // A Button gets only SendClicked, so the Pressed and Released events that a real tap
            // also raises never fire here.
            if (e is SimpleButton s) s.Press();
            else ((IButtonController)e).SendClicked();
        }

        // The first list shown, and row N of it (1-based); rest is what follows N.
        static (Element List, object Item, Element View) FindRow(string arg, out string rest)
        {
            var parts = arg.Split(' ', 2);
            rest = parts.Length > 1 ? parts[1].Trim() : "";
            var list = Screen.Visible(Screen.Page).FirstOrDefault(Screen.IsList) ?? throw new CommandException("no list");
            var rows = Screen.Rows(list);
            if (!int.TryParse(parts[0], out int n) || n < 1 || n > rows.Count) throw new CommandException($"no row '{parts[0]}' (rows: {rows.Count})");
            if (list is VisualElement { IsEnabled: false }) throw new CommandException("the list is disabled");
            return (list, rows[n - 1].Item, rows[n - 1].View);
        }

        static void Row(string arg)
        {
            var (list, item, view) = FindRow(arg, out var text);
            var shown = Screen.Visible(view);
            if (text.Length > 0)
            {
                Press(shown.FirstOrDefault(e => IsButton(e, text)) ?? throw new CommandException($"no button '{text}' in the row"));
                return;
            }
            var tap = shown.OfType<View>().SelectMany(v => v.GestureRecognizers.OfType<TapGestureRecognizer>().Select(g => (v, g))).FirstOrDefault();
            if (tap.g != null) tap.g.SendTapped(tap.v);
            else ((DXCollectionView)list).SelectedItem = item;
        }

        static void Swipe(string arg)
        {
            var (list, item, _) = FindRow(arg, out var caption);
            var swipe = ((DXCollectionView)list).EndSwipeItems.FirstOrDefault(s => s.Caption == caption)
                ?? throw new CommandException($"no swipe item '{caption}'");
            swipe.RaiseTap(item);
        }

        // FIELD VALUE: the longest editor name that starts the argument.
        static (Element Editor, string Value) Field(string arg, Func<Element, bool> kind)
        {
            var editors = Screen.Visible(Screen.Page).Where(kind).ToList();
            var found = editors.SelectMany(e => Screen.Fields(e).Select(n => (e, n)))
                .Where(x => arg == x.n || arg.StartsWith(x.n + " "))
                .OrderByDescending(x => x.n.Length).FirstOrDefault();
            // A page's only editor may have no name: then the whole argument is the value.
            if (found.e == null && editors.Count == 1 && !Screen.Fields(editors[0]).Any()) found = (editors[0], "");
            if (found.e == null) throw new CommandException($"no field for '{arg}'");
            if (found.e is VisualElement { IsEnabled: false }) throw new CommandException($"'{found.n}' is disabled");
            return (found.e, arg[found.n.Length..].Trim());
        }

        static void Type(string arg)
        {
            // The whole value is set in one assignment, so TextChanged fires once, and Focused,
            // Unfocused and an Entry's Completed never fire, unlike typing on a device.
            var (e, value) = Field(arg, x => x is InputView or TextEditBase or NumericEdit);
            switch (e)
            {
                case InputView i: i.Text = value; break;
                case TextEditBase t: t.Text = value; break;
                case NumericEdit n:
                    n.Value = double.TryParse(value.Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out var v)
                        ? v : throw new CommandException($"not a number: '{value}'");
                    break;
            }
        }

        static void Pick(string arg)
        {
            var (e, rest) = Field(arg, x => x is Picker or ComboBoxEdit);
            var count = Screen.Items(e).Count;
            if (!int.TryParse(rest, out int n) || n < 1 || n > count) throw new CommandException($"no choice '{rest}' (choices: {count})");
            if (e is Picker p) p.SelectedIndex = n - 1;
            else ((ComboBoxEdit)e).SelectedItem = ((ComboBoxEdit)e).ItemsSource.Cast<object>().ElementAt(n - 1);
        }
    }
}
