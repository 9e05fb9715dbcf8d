// Stand-in for Android.Views: the view tree, the layout inflater that reads Resources/layout/*.axml,
// options menus read from Resources/menu/*.xml, and the soft keyboard manager.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Android.Content;
using Android.Graphics;
using Android.Widget;
using AndroidStandIn;

namespace Android.Views
{
    public enum ViewStates { Visible = 0, Invisible = 4, Gone = 8 }

    [Flags]
    public enum SoftInput { StateHidden = 2, AdjustPan = 0x20 }

    public enum MeasureSpecMode { Unspecified = 0, Exactly = 0x40000000, AtMost = int.MinValue }

    public class ContextThemeWrapper : ContextWrapper { }

    public class View : Java.Lang.Object
    {
        internal App.Activity owner;
        internal Color? BackgroundColor;

        public int Id { get; set; }
        public ViewGroup Parent { get; internal set; }
        public Java.Lang.Object Tag { get; set; }
        public ViewStates Visibility { get; set; }
        public virtual bool Enabled { get; set; } = true;
        public bool Focusable { get; set; }
        public bool FocusableInTouchMode { get; set; }
        public bool Clickable { get; set; }
        public bool Selected { get; set; }
        public ViewGroup.LayoutParams LayoutParameters { get; set; }
        public int Width { get; internal set; }
        public int MeasuredHeight { get; private set; }
        /// <summary>
        /// Always gives a token, even for a view that was never attached, whereas on Android
        /// WindowToken is null until the view is in a window.
        /// </summary>
        public OS.IBinder WindowToken { get; } = new OS.Binder();

        public event EventHandler Click;

        public bool HasOnClickListeners => Click != null;

        public void SetBackgroundColor(Color color) => BackgroundColor = color;

        /// <summary>
        /// Takes the height only from a positive LayoutParameters.Height and ignores both specs and
        /// the content, so wrap or match sizes measure as 0; Android measures from the specs and
        /// the view's content.
        /// </summary>
        public void Measure(int widthMeasureSpec, int heightMeasureSpec) => MeasuredHeight = LayoutParameters?.Height > 0 ? LayoutParameters.Height : 0;

        public void RequestLayout() { }

        public bool PerformClick()
        {
            if (Click == null) return false;
            Click(this, EventArgs.Empty);
            return true;
        }

        public T FindViewById<T>(int id) where T : View => (T)FindViewById(id);

        public View FindViewById(int id) => Find(v => v.Id == id);

        internal virtual View Find(Func<View, bool> match) => match(this) ? this : null;

        internal virtual IEnumerable<View> Children => Enumerable.Empty<View>();

        internal App.Activity Owner => owner ?? Parent?.Owner;

        public static class MeasureSpec
        {
            public static int MakeMeasureSpec(int size, MeasureSpecMode mode) => (size & 0x3FFFFFFF) | (int)mode;
        }
    }

    public class ViewGroup : View
    {
        private readonly List<View> children = new List<View>();

        public int ChildCount => children.Count;

        public View GetChildAt(int index) => index >= 0 && index < children.Count ? children[index] : null;

        public void AddView(View child)
        {
            child.Parent = this;
            children.Add(child);
        }

        public void RemoveView(View child)
        {
            children.Remove(child);
            child.Parent = null;
        }

        public void RemoveAllViews()
        {
            foreach (var child in children) child.Parent = null;
            children.Clear();
        }

        internal override IEnumerable<View> Children => children;

        internal override View Find(Func<View, bool> match) =>
            match(this) ? this : children.Select(c => c.Find(match)).FirstOrDefault(v => v != null);

        public class LayoutParams : Java.Lang.Object
        {
            public const int MatchParent = -1;
            public const int WrapContent = -2;

            public LayoutParams(int width, int height)
            {
                Width = width;
                Height = height;
            }

            public int Width { get; set; }
            public int Height { get; set; }
        }
    }

    public class LayoutInflater : Java.Lang.Object
    {
        private static readonly XNamespace AndroidNs = "http://schemas.android.com/apk/res/android";
        private readonly Context context;

        internal LayoutInflater(Context context) { this.context = context; }

        public static LayoutInflater From(Context context) => new LayoutInflater(context);

        public View Inflate(int resource, ViewGroup root) => Inflate(resource, root, root != null);

        public View Inflate(int resource, ViewGroup root, bool attachToRoot)
        {
            var view = Android.Resource.FrameworkLayout(resource) ?? Build(XDocument.Load(Phone.Current.Res.File("Layout", resource)).Root);
            if (root == null) return view;
            // The params always become match-parent by wrap-content, whereas Android builds them
            // from the XML layout_width and layout_height through the root.
            view.LayoutParameters ??= new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
            if (!attachToRoot) return view;
            root.AddView(view);
            return root;
        }

        /// <summary>
        /// Only id, text, visibility, enabled and a colour background are read from the XML;
        /// Android applies every attribute and also inflates fully qualified class names, which
        /// throw here.
        /// </summary>
        private View Build(XElement element)
        {
            var name = element.Name.LocalName;
            var type = typeof(View).Assembly.GetType("Android.Widget." + name) ?? typeof(View).Assembly.GetType("Android.Views." + name)
                ?? throw new InvalidOperationException("Binary XML file: Error inflating class " + name);
            var view = (View)Activator.CreateInstance(type);
            var res = Phone.Current.Res;
            var id = (string)element.Attribute(AndroidNs + "id");
            if (id != null) view.Id = res.Id("Id", id.Substring(id.IndexOf('/') + 1));
            var text = (string)element.Attribute(AndroidNs + "text");
            if (text != null && view is TextView textView) textView.Text = res.Text(text);
            switch ((string)element.Attribute(AndroidNs + "visibility"))
            {
                case "gone": view.Visibility = ViewStates.Gone; break;
                case "invisible": view.Visibility = ViewStates.Invisible; break;
            }
            if ((string)element.Attribute(AndroidNs + "enabled") == "false") view.Enabled = false;
            var background = (string)element.Attribute(AndroidNs + "background");
            if (background != null && (background.StartsWith("#") || background.StartsWith("@color/")))
                view.BackgroundColor = Color.ParseColor(res.Text(background));
            if (view is ViewGroup group)
                foreach (var child in element.Elements()) group.AddView(Build(child));
            return view;
        }
    }

    public interface IMenuItem : Android.Runtime.IJavaObject
    {
        int ItemId { get; }
        Java.Lang.ICharSequence TitleFormatted { get; }
    }

    public interface IMenu : Android.Runtime.IJavaObject
    {
        void Clear();
        int Size();
        IMenuItem GetItem(int index);
    }

    internal sealed class Menu : Java.Lang.Object, IMenu
    {
        internal readonly List<MenuItem> Items = new List<MenuItem>();

        public Menu(Context context) { }

        public void Clear() => Items.Clear();

        public int Size() => Items.Count;

        public IMenuItem GetItem(int index) => Items[index];
    }

    internal sealed class MenuItem : Java.Lang.Object, IMenuItem
    {
        public int ItemId { get; set; }
        public Java.Lang.ICharSequence TitleFormatted { get; set; }
    }

    public class MenuInflater : Java.Lang.Object
    {
        internal MenuInflater(Context context) { }

        public void Inflate(int menuRes, IMenu menu)
        {
            XNamespace android = "http://schemas.android.com/apk/res/android";
            var res = Phone.Current.Res;
            // Submenu items are flattened into the one menu and only id and title are read,
            // whereas Android builds submenus and reads icons and other item attributes.
            foreach (var item in XDocument.Load(res.File("Menu", menuRes)).Root.Descendants("item"))
            {
                var id = (string)item.Attribute(android + "id") ?? "";
                ((Menu)menu).Items.Add(new MenuItem
                {
                    ItemId = res.Id("Id", id.Substring(id.IndexOf('/') + 1)),
                    TitleFormatted = new Java.Lang.String(res.Text((string)item.Attribute(android + "title") ?? "")),
                });
            }
        }
    }
}

namespace Android.Views.InputMethods
{
    public enum HideSoftInputFlags { None = 0 }

    public class InputMethodManager : Java.Lang.Object
    {
        public bool HideSoftInputFromWindow(OS.IBinder windowToken, HideSoftInputFlags flags) => windowToken != null;
    }
}
