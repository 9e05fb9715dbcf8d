// Stand-in for the phone's screen and keys: runs the app on the stand-in platform, takes one command
// at a time (type, click, item, row, select, menu, tab, dialog, back, settings, bt) and prints the screen.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using Android.App;
using Android.Support.V4.App;
using Android.Support.V7.App;
using Android.Views;
using Android.Widget;

namespace AndroidStandIn
{
    public sealed class TextDevice : IDisposable
    {
        public Phone Phone { get; }

        public TextDevice(Assembly app, string dataDir)
        {
            // Pins the default culture of every thread to en-US, so numbers and dates print the
            // same on any host; a real phone would use the user's own locale instead.
            CultureInfo.DefaultThreadCurrentCulture = CultureInfo.DefaultThreadCurrentUICulture = CultureInfo.GetCultureInfo("en-US");
            Phone = Phone.Start(app, dataDir);
            Settle();
        }

        /// <summary>Runs one command, waits for the app to settle and returns the screen.</summary>
        public string Run(string command)
        {
            var parts = command.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length == 0) return Screen();
            string Arg(int i) => i < parts.Length ? parts[i] : throw new ArgumentException("usage: see README");
            void TypeInto(EditText edit, string text) { if (edit.Owner != null) edit.Owner.CurrentFocus = edit; edit.Text = text; }
            // A disabled view refuses the tap here with an error, whereas Android's performClick
            // still calls the click listener of a disabled view.
            void Tap(View view, string name) { if (!view.Enabled) throw new InvalidOperationException(name + " is disabled"); view.PerformClick(); }
            switch (parts[0])
            {
                case "type":
                    var edit = Find<EditText>(Arg(1));
                    Phone.Invoke(() => TypeInto(edit, parts.Length > 2 ? parts[2] : ""));
                    break;
                case "click":
                    var view = Find<View>(Arg(1));
                    Phone.Invoke(() => Tap(view, Arg(1)));
                    break;
                case "item":
                    var list = Find<AdapterView>(Arg(1));
                    Phone.Invoke(() => list.PerformItemClick(int.Parse(Arg(2))));
                    break;
                case "row":
                    var rowArgs = Arg(2).Split(' ', 3);
                    var rows = Find<AdapterView>(Arg(1));
                    Phone.Invoke(() =>
                    {
                        var child = rows.GetChildAt(int.Parse(rowArgs[0]))?.FindViewById(Id(rowArgs[1])) ?? throw new ArgumentException("no such row or view");
                        if (rowArgs.Length > 2 && child is EditText rowEdit && rowEdit.Enabled) TypeInto(rowEdit, rowArgs[2]);
                        else Tap(child, rowArgs[1]);
                    });
                    break;
                case "select":
                    var spinner = Find<Spinner>(Arg(1));
                    Phone.Invoke(() => spinner.SetSelection(int.Parse(Arg(2))));
                    break;
                case "menu":
                    Phone.Invoke(() =>
                    {
                        var top = Phone.Top ?? throw new InvalidOperationException("no activity");
                        var item = top.BuildOptionsMenu().Items.FirstOrDefault(i => i.ItemId == Id(Arg(1))) ?? throw new ArgumentException("no menu item " + Arg(1));
                        top.SelectOptionsItem(item);
                    });
                    break;
                case "tab":
                    Phone.Invoke(() => ((Phone.Top as AppCompatActivity)?.ActionBarIfAny?.Tabs[int.Parse(Arg(1))] ?? throw new ArgumentException("no tabs")).Select());
                    break;
                case "dialog":
                    Phone.Invoke(() =>
                    {
                        var dialog = Phone.TopDialog ?? throw new InvalidOperationException("no dialog");
                        switch (Arg(1))
                        {
                            case "positive": dialog.Press(-1); break;
                            case "negative": dialog.Press(-2); break;
                            case "neutral": dialog.Press(-3); break;
                            case "cancel": if (dialog.Cancelable) dialog.Cancel(); break;
                            default: throw new ArgumentException("dialog positive|negative|neutral|cancel");
                        }
                    });
                    break;
                case "back":
                    Phone.Invoke(() =>
                    {
                        var dialog = Phone.TopDialog;
                        if (dialog != null) { if (dialog.Cancelable) dialog.Cancel(); }
                        else Phone.Top?.OnBackPressed();
                    });
                    break;
                case "network": Phone.Network = OnOff(Arg(1)); break;
                case "gps": Phone.Gps = OnOff(Arg(1)); break;
                case "bluetooth":
                    bool on = OnOff(Arg(1));
                    Phone.Invoke(() => Phone.Bluetooth.Switch(on));
                    break;
                case "bt":
                    var btArgs = Arg(2).Split(' ', 2);
                    if (Arg(1) == "add") Phone.Invoke(() => Phone.Bluetooth.Add(btArgs[0], btArgs.Length > 1 ? btArgs[1] : throw new ArgumentException("bt add NAME ADDRESS")));
                    else if (Arg(1) == "send") Phone.Bluetooth.Send(btArgs[0], Encoding.UTF8.GetBytes((btArgs.Length > 1 ? btArgs[1] : "").Replace("\\r", "\r").Replace("\\n", "\n")));
                    else throw new ArgumentException("bt add NAME ADDRESS | bt send ADDRESS TEXT");
                    break;
                case "screen": break;
                default: throw new ArgumentException("unknown command " + parts[0]);
            }
            Settle();
            return Screen();
        }

        private static bool OnOff(string value) => value == "on" ? true : value == "off" ? false : throw new ArgumentException("on|off");

        private int Id(string name)
        {
            int id = Phone.Res.Id("Id", name);
            return id != 0 ? id : throw new ArgumentException("no view id " + name);
        }

        /// <summary>A view on screen by its id name: in the top dialog first, then in the top activity.</summary>
        public T Find<T>(string idName) where T : View
        {
            int id = Id(idName);
            View found = null;
            Phone.Invoke(() => found = Roots().Select(r => r.Find(v => v.Id == id && Shown(v))).FirstOrDefault(v => v != null));
            return found as T ?? throw new ArgumentException("no " + typeof(T).Name + " " + idName + " on screen");
        }

        /// <summary>The text a view shows.</summary>
        public string Text(string idName) => Find<TextView>(idName).Text;

        private IEnumerable<View> Roots()
        {
            var dialogs = Phone.VisibleDialogs;
            dialogs.Reverse();
            foreach (var dialog in dialogs) if (dialog.ContentView != null) yield return dialog.ContentView;
            if (Phone.Top != null) yield return Phone.Top.Decor;
        }

        private static bool Shown(View view)
        {
            for (var v = view; v != null; v = v.Parent) if (v.Visibility != ViewStates.Visible) return false;
            return true;
        }

        /// <summary>Waits for the app, then runs layout passes until no list or spinner changes.</summary>
        public void Settle()
        {
            for (int pass = 0; pass < 20; pass++)
            {
                if (!Phone.WaitIdle()) Phone.Note("device: the app did not settle");
                bool changed = false;
                Phone.Invoke(() => changed = Roots().ToList().Aggregate(false, (c, root) => Layout(root) | c));
                if (!changed) return;
            }
        }

        private static bool Layout(View view)
        {
            bool changed = view is AdapterView adapterView && adapterView.Layout();
            foreach (var child in view.Children.ToList()) changed |= Layout(child);
            return changed;
        }

        public string Screen()
        {
            var sb = new StringBuilder();
            Phone.Invoke(() =>
            {
                var top = Phone.Top;
                if (top == null) sb.AppendLine("(no activity)");
                else
                {
                    sb.AppendLine("== " + top.Title + " ==");
                    var tabs = (top as AppCompatActivity)?.ActionBarIfAny;
                    if (tabs != null && tabs.Tabs.Count > 0)
                        sb.AppendLine("tabs: " + string.Join(" | ", tabs.Tabs.Select((t, i) => i + ":" + (t == tabs.SelectedTab ? "[" + t.Text + "]" : t.Text))));
                    var menu = top.BuildOptionsMenu();
                    if (menu.Items.Count > 0)
                        sb.AppendLine("menu: " + string.Join(", ", menu.Items.Select(i => Phone.Res.Name(i.ItemId) + " \"" + i.TitleFormatted + "\"")));
                    foreach (var child in top.Decor.Children) Render(child, sb, "");
                }
                foreach (var dialog in Phone.VisibleDialogs)
                {
                    sb.AppendLine("-- dialog" + (dialog.TitleText != null ? ": " + dialog.TitleText : "") + " --");
                    if (dialog.MessageText != null) sb.AppendLine("   " + dialog.MessageText.Replace("\n", "\n   "));
                    if (dialog.ContentView != null) Render(dialog.ContentView, sb, "   ");
                    if (dialog.Buttons.Count > 0)
                        sb.AppendLine("   " + string.Join(" ", dialog.Buttons.Select(b => "[" + (b.which == -1 ? "positive" : b.which == -2 ? "negative" : "neutral") + ": " + b.label + "]")));
                }
                lock (Phone.Notes)
                {
                    foreach (var note in Phone.Notes) sb.AppendLine("! " + note);
                    Phone.Notes.Clear();
                }
            });
            return sb.ToString();
        }

        private void Render(View view, StringBuilder sb, string indent)
        {
            if (view.Visibility != ViewStates.Visible) return;
            var name = view.Id != 0 ? Phone.Res.Name(view.Id) : null;
            var line = new StringBuilder(indent + view.GetType().Name + (name != null ? " " + name : ""));
            if (view is TextView text) line.Append(" \"" + text.Text.Replace("\n", "\\n") + "\"");
            if (view is Spinner spinner) line.Append(" [" + spinner.SelectedItem + "]");
            if (view is CheckBox box && box.Checked) line.Append(" checked");
            if (view is ImageView image && image.ImageResource != 0) line.Append(" image=" + Phone.Res.Name(image.ImageResource));
            if (!view.Enabled) line.Append(" disabled");
            if (view.BackgroundColor != null) line.Append(" bg=" + view.BackgroundColor);
            if (view is TextView colored && colored.TextColor != null) line.Append(" color=" + colored.TextColor);
            bool container = view is ViewGroup && !(view is AdapterView);
            if (!container || name != null || view.BackgroundColor != null)
            {
                sb.AppendLine(line.ToString());
                indent += "  ";
            }
            if (view is Spinner) return;
            if (view is AdapterView rows)
            {
                for (int i = 0; i < rows.ChildCount; i++)
                {
                    sb.AppendLine(indent + "row " + i + ":");
                    Render(rows.GetChildAt(i), sb, indent + "  ");
                }
            }
            else foreach (var child in view.Children) Render(child, sb, indent);
        }

        public void Dispose() => Phone.Dispose();
    }
}
