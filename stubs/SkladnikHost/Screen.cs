// Stands in for the Android head and Xamarin.Forms' platform: the renderers, here the current page drawn as text.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using DevExpress.XamarinForms.CollectionView;
using DevExpress.XamarinForms.Editors;
using DevExpress.XamarinForms.Navigation;
using DevExpress.XamarinForms.Popup;
using Xamarin.Forms;

namespace Torravio.Skladnik.Host
{
    static class Screen
    {
        public static Page Page => Shell.Current?.CurrentPage ?? throw new CommandException("no page");

        public static string Render()
        {
            var page = Page;
            var sb = new StringBuilder($"=== {Clean(page.Title)} [{page.GetType().Name}] ===\n");
            if (page.ToolbarItems.Count > 0)
                sb.Append("toolbar: ").AppendLine(string.Join(" ", page.ToolbarItems.Select(t => $"({Clean(t.Text)}{(t.IsEnabled ? "" : ", disabled")})")));
            // The flyout items are listed on every screen, though on Android they show only while
            // the flyout is open.
            sb.Append("flyout: ").AppendLine(string.Join(" | ", Flyout().Select(e => Clean(Title(e)))));
            var lines = new List<string>();
            // Pages other than ContentPage get no body here, only the title, toolbar and flyout
            // lines, though Android draws their content.
            if (page is ContentPage cp) Walk(cp.Content, "", lines, null);
            foreach (var l in lines) sb.AppendLine(l);
            return sb.ToString();
        }

        // Depth-first over what is shown: hidden views, closed popups and drawers are skipped.
        static void Walk(Element e, string indent, List<string> lines, List<Element> seen)
        {
            // Only IsVisible hides a view: one with Opacity 0, zero size or clipped by its parent
            // is still listed, though a real renderer would show nothing.
            if (e == null || e is VisualElement { IsVisible: false }) return;
            seen?.Add(e);
            string text = e switch
            {
                Label l => Clean(l.FormattedText != null ? string.Concat(l.FormattedText.Spans.Select(s => s.Text)) : l.Text),
                Button b => $"({Clean(b.Text)}{Name(b, b.Text)}{(b.IsEnabled ? "" : ", disabled")})",
                SimpleButton b => $"({Clean(b.Text)}{Name(b, b.Text)}{(b.IsEnabled ? "" : ", disabled")})",
                InputView or EditBase when e is not ItemsEditBase => $"[{Label(e)}{Clean(Value(e))}]",
                Picker or ComboBoxEdit => Choice(e),
                CheckEdit c => c.IsChecked ? "[x]" : "[ ]",
                ActivityIndicator a => a.IsRunning ? "…" : "",
                _ => null
            };
            if (text != null)
            {
                if (text.Length > 0) lines?.Add(indent + text);
                return;
            }
            if (e is DXPopup p)
            {
                if (!p.IsOpen) return;
                lines?.Add(indent + "popup:");
                Walk(p.Content, indent + "  ", lines, seen);
            }
            else if (e is DrawerView d)
            {
                Walk(d.MainContent, indent, lines, seen);
                if (!d.IsDrawerOpened) return;
                lines?.Add(indent + "drawer:");
                Walk(d.DrawerContent, indent + "  ", lines, seen);
            }
            else if (IsList(e))
            {
                var rows = Rows(e);
                var selected = ((DXCollectionView)e).SelectedItem;
                if (rows.Count == 0) lines?.Add(indent + "(no rows)");
                for (int i = 0; i < rows.Count; i++)
                {
                    var parts = new List<string>();
                    Walk(rows[i].View, "", parts, seen);
                    lines?.Add($"{indent}{i + 1}. {string.Join(" | ", parts.Select(s => s.Trim()))}{(selected != null && Equals(rows[i].Item, selected) ? " [selected]" : "")}");
                }
            }
            else
                foreach (var c in ((IElementController)e).LogicalChildren.ToList()) Walk(c, indent, lines, seen);
        }

        public static List<Element> Visible(Element root)
        {
            var seen = new List<Element>();
            Walk(root is ContentPage cp ? cp.Content : root, "", null, seen);
            return seen;
        }

        // Icon-font glyphs (private use area) as <f00c>; lines joined with " / ".
        public static string Clean(string s)
        {
            if (string.IsNullOrEmpty(s)) return "";
            var sb = new StringBuilder();
            foreach (var c in s) sb.Append(c >= '\uE000' && c <= '\uF8FF' ? $"<{(int)c:x4}>" : c.ToString());
            return string.Join(" / ", sb.ToString().Split('\r', '\n').Where(x => x.Trim().Length > 0));
        }

        static string Name(Element e, string text) => !string.IsNullOrEmpty(e.StyleId) && e.StyleId != text ? " #" + e.StyleId : "";

        // Does TEXT name this button or menu item: its shown text, its text or its x:Name.
        public static bool Names(Element e, string text, string want) =>
            want == Clean(text) || want == text || (!string.IsNullOrEmpty(e.StyleId) && want == e.StyleId);

        // An editor's names: prefix, label, placeholder or title, the label just before it, its x:Name.
        public static IEnumerable<string> Fields(Element e)
        {
            var names = new List<string>();
            if (e is EditBase eb) names.AddRange(new[] { eb.LabelText, eb.Prefix });
            if (e is Entry en) names.Add(en.Placeholder);
            if (e is Picker pk) names.Add(pk.Title);
            if (e.Parent is Layout<View> layout)
            {
                int i = layout.Children.IndexOf(e as View);
                if (i > 0 && layout.Children[i - 1] is Label l) names.Add(l.Text);
            }
            names.Add(e.StyleId);
            return names.Where(n => !string.IsNullOrEmpty(n)).Distinct();
        }

        static string Label(Element e) => Fields(e).FirstOrDefault() is string n ? Clean(n) + ": " : "";

        static string Value(Element e) => e switch
        {
            InputView i => i.GetType().GetProperty("Text")?.GetValue(i) as string,
            TextEditBase t => t.Text + Suffix(t),
            NumericEdit n => n.Value + Suffix(n),
            _ => ""
        };

        static string Suffix(EditBase e) => string.IsNullOrEmpty(e.Suffix) ? "" : " " + e.Suffix;

        // <title: selected> then the choices numbered for `pick`.
        static string Choice(Element e)
        {
            // Every choice is listed even while closed, unlike a real Picker, which shows only the
            // selected item until tapped.
            var items = Items(e);
            var sel = e is Picker p ? (p.SelectedIndex >= 0 && p.SelectedIndex < items.Count ? items[p.SelectedIndex] : "") : Display(e, ((ComboBoxEdit)e).SelectedItem);
            return $"<{Label(e)}{Clean(sel)}> {{{string.Join(", ", items.Select((x, i) => $"{i + 1} {Clean(x)}"))}}}";
        }

        public static List<string> Items(Element e) => e is Picker p
            ? p.Items.ToList()
            : (((ComboBoxEdit)e).ItemsSource?.Cast<object>() ?? Enumerable.Empty<object>()).Select(x => Display(e, x)).ToList();

        static string Display(Element e, object item)
        {
            if (item == null) return "";
            var member = (e as ItemsEditBase)?.DisplayMember;
            if (!string.IsNullOrEmpty(member))
                foreach (var part in member.Split('.')) item = item?.GetType().GetProperty(part)?.GetValue(item);
            return item?.ToString() ?? "";
        }

        public static bool IsList(Element e) => e is DXCollectionView;

        // A list's rows, each its item and the view that shows it.
        public static List<(object Item, Element View)> Rows(Element list) =>
            ((DXCollectionView)list).Children.Select(c => (c.BindingContext, (Element)c)).ToList();

        public static IEnumerable<Element> Flyout() =>
            ((IShellController)Shell.Current).GenerateFlyoutGrouping().SelectMany(g => g);

        public static string Title(Element e) => e is BaseShellItem b ? b.Title : (e as MenuItem)?.Text;
    }
}
