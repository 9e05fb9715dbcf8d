// Stand-in for Android.App (activities, dialogs) and the Android Support libraries
// (Android.Support.V4.App fragments, Android.Support.V7.App action bar, AppCompat activities and dialogs).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidStandIn;

namespace Android.App
{
    public enum Result { Canceled = 0, Ok = -1, FirstUser = 1 }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public bool MainLauncher { get; set; }
        public string Theme { get; set; }
        public bool Exported { get; set; }
        public SoftInput WindowSoftInputMode { get; set; }
        public ConfigChanges ConfigurationChanges { get; set; }
    }

    public class Application : ContextWrapper { }

    public class Activity : ContextThemeWrapper
    {
        internal Activity caller;
        internal int requestCode = -1;
        internal Result resultCode = Result.Canceled;
        internal Intent resultData;
        internal bool finished, finishing, started;
        internal readonly FrameLayout Decor;
        private string title;

        public Activity()
        {
            Decor = new FrameLayout { Id = Android.Resource.Id.Content };
            Decor.owner = this;
        }

        public Intent Intent { get; set; }

        public string Title
        {
            get => title ?? Phone.Res.Text(GetType().GetCustomAttribute<ActivityAttribute>()?.Label) ?? Phone.AppLabel;
            set => title = value;
        }

        public bool IsFinishing => finishing;

        public View CurrentFocus { get; internal set; }

        public LayoutInflater LayoutInflater => new LayoutInflater(this);

        public MenuInflater MenuInflater => new MenuInflater(this);

        public void SetContentView(int layoutResID)
        {
            Decor.RemoveAllViews();
            LayoutInflater.Inflate(layoutResID, Decor, true);
        }

        public void SetContentView(View view)
        {
            Decor.RemoveAllViews();
            Decor.AddView(view);
        }

        public T FindViewById<T>(int id) where T : View => (T)Decor.FindViewById(id);

        public View FindViewById(int id) => Decor.FindViewById(id);

        public void SetResult(Result resultCode) => SetResult(resultCode, null);

        public void SetResult(Result resultCode, Intent data)
        {
            this.resultCode = resultCode;
            resultData = data;
        }

        public virtual void Finish()
        {
            if (finishing) return;
            finishing = true;
            var phone = Phone;
            phone.Post(() => phone.Finish(this));
        }

        public override void StartActivity(Intent intent) => StartActivityForResult(intent, -1);

        public void StartActivityForResult(Intent intent, int requestCode)
        {
            var phone = Phone;
            phone.Post(() => phone.StartActivity(intent, this, requestCode));
        }

        public void RunOnUiThread(Action action) => Phone.Post(action);

        public virtual void OnBackPressed() => Finish();

        protected virtual void OnCreate(Bundle savedInstanceState) { }

        protected virtual void OnStart() { }

        protected virtual void OnStop() { }

        protected virtual void OnActivityResult(int requestCode, [Android.Runtime.GeneratedEnum] Result resultCode, Intent data) { }

        public virtual bool OnCreateOptionsMenu(IMenu menu) => true;

        public virtual bool OnOptionsItemSelected(IMenuItem item) => false;

        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, [Android.Runtime.GeneratedEnum] Permission[] grantResults) { }

        // The phone calls the protected lifecycle methods through these.
        internal void PerformCreate() => OnCreate(null);
        internal void PerformStart() => OnStart();
        internal void PerformStop() => OnStop();
        internal void PerformActivityResult(int code, Result result, Intent data) => OnActivityResult(code, result, data);

        /// <summary>Builds the options menu: the activity's items, then those of its fragments.</summary>
        internal virtual Menu BuildOptionsMenu()
        {
            var menu = new Menu(this);
            OnCreateOptionsMenu(menu);
            return menu;
        }

        internal virtual bool SelectOptionsItem(IMenuItem item) => OnOptionsItemSelected(item);
    }

    public class Dialog : Java.Lang.Object, IDialogInterface
    {
        internal readonly Context Context;
        internal string TitleText, MessageText;
        internal View ContentView;
        internal readonly List<(int which, string label, EventHandler<DialogClickEventArgs> handler)> Buttons = new List<(int, string, EventHandler<DialogClickEventArgs>)>();
        internal bool Cancelable = true;
        private IDialogInterfaceOnCancelListener cancelListener;

        public Dialog(Context context) { Context = context; }

        internal Activity OwnerActivity => Context as Activity;

        public bool IsShowing { get; private set; }

        public void Show()
        {
            var phone = Phone.Current;
            lock (phone.Dialogs)
            {
                if (IsShowing) return;
                IsShowing = true;
                phone.Dialogs.Add(this);
            }
        }

        public void Dismiss()
        {
            var phone = Phone.Current;
            if (phone == null) return;
            lock (phone.Dialogs)
            {
                IsShowing = false;
                phone.Dialogs.Remove(this);
            }
        }

        public void Cancel()
        {
            if (!IsShowing) return;
            Dismiss();
            cancelListener?.OnCancel(this);
        }

        public void SetCancelable(bool flag) => Cancelable = flag;

        /// <summary>
        /// Does nothing in this stub, unlike Android, where this setting decides whether a touch
        /// outside the dialog's window cancels it.
        /// </summary>
        public void SetCanceledOnTouchOutside(bool cancel) { }

        public void SetOnCancelListener(IDialogInterfaceOnCancelListener listener) => cancelListener = listener;

        public void SetTitle(string title) => TitleText = title;

        public void SetMessage(string message) => MessageText = message;

        /// <summary>A button press: the handler runs, then the dialog closes.</summary>
        internal void Press(int which)
        {
            var button = Buttons.FirstOrDefault(b => b.which == which);
            if (button.label == null) throw new InvalidOperationException("The dialog has no such button");
            button.handler?.Invoke(this, new DialogClickEventArgs(which));
            Dismiss();
        }
    }

    /// <summary>What an alert builder collects, shared by the platform and the support builders.</summary>
    internal sealed class AlertParams
    {
        public readonly Context Context;
        public string Title, Message;
        public View View;
        public bool Cancelable = true;
        public readonly List<(int which, string label, EventHandler<DialogClickEventArgs> handler)> Buttons = new List<(int, string, EventHandler<DialogClickEventArgs>)>();

        public AlertParams(Context context) { Context = context; }

        public void Button(int which, string label, EventHandler<DialogClickEventArgs> handler)
        {
            Buttons.RemoveAll(b => b.which == which);
            Buttons.Add((which, label, handler));
        }

        public T Apply<T>(T dialog) where T : Dialog
        {
            dialog.TitleText = Title;
            dialog.MessageText = Message;
            dialog.ContentView = View;
            dialog.Cancelable = Cancelable;
            dialog.Buttons.AddRange(Buttons.OrderByDescending(b => b.which));
            return dialog;
        }
    }

    public class AlertDialog : Dialog
    {
        public AlertDialog(Context context) : base(context) { }

        public class Builder : Java.Lang.Object
        {
            private readonly AlertParams p;

            public Builder(Context context) { p = new AlertParams(context); }

            public Builder SetTitle(string title) { p.Title = title; return this; }
            public Builder SetTitle(int titleId) { p.Title = p.Context.GetString(titleId); return this; }
            public Builder SetMessage(string message) { p.Message = message; return this; }
            public Builder SetMessage(int messageId) { p.Message = p.Context.GetString(messageId); return this; }
            /// <summary>
            /// Keeps no icon in this stub, unlike Android, which sets the dialog's icon from the
            /// theme attribute.
            /// </summary>
            public Builder SetIconAttribute(int attrId) => this;
            public Builder SetCancelable(bool cancelable) { p.Cancelable = cancelable; return this; }
            public Builder SetView(View view) { p.View = view; return this; }
            public Builder SetPositiveButton(string text, EventHandler<DialogClickEventArgs> handler) { p.Button(-1, text, handler); return this; }
            public Builder SetPositiveButton(int textId, EventHandler<DialogClickEventArgs> handler) => SetPositiveButton(p.Context.GetString(textId), handler);
            public Builder SetNegativeButton(string text, EventHandler<DialogClickEventArgs> handler) { p.Button(-2, text, handler); return this; }
            public Builder SetNegativeButton(int textId, EventHandler<DialogClickEventArgs> handler) => SetNegativeButton(p.Context.GetString(textId), handler);
            public Builder SetNeutralButton(string text, EventHandler<DialogClickEventArgs> handler) { p.Button(-3, text, handler); return this; }
            public AlertDialog Create() => p.Apply(new AlertDialog(p.Context));
            public AlertDialog Show() { var dialog = Create(); dialog.Show(); return dialog; }
        }
    }

    public class ProgressDialog : AlertDialog
    {
        public ProgressDialog(Context context) : base(context) { }

        /// <summary>
        /// The theme argument is ignored in this stub, unlike Android, which builds the dialog with
        /// that theme.
        /// </summary>
        public ProgressDialog(Context context, int theme) : base(context) { }
    }
}

namespace Android.Support.V4.App
{
    using Android.App;

    public class FragmentActivity : Activity
    {
        public FragmentActivity() { SupportFragmentManager = new FragmentManager(this); }

        public FragmentManager SupportFragmentManager { get; }

        internal override Menu BuildOptionsMenu()
        {
            var menu = base.BuildOptionsMenu();
            foreach (var fragment in SupportFragmentManager.Shown.Where(f => f.HasOptionsMenu))
                fragment.OnCreateOptionsMenu(menu, MenuInflater);
            return menu;
        }

        internal override bool SelectOptionsItem(IMenuItem item) =>
            base.SelectOptionsItem(item) || SupportFragmentManager.Shown.Where(f => f.HasOptionsMenu).Any(f => f.OnOptionsItemSelected(item));
    }

    public class Fragment : Java.Lang.Object
    {
        internal ViewGroup Container;
        internal bool Detached;

        public FragmentActivity Activity { get; internal set; }
        public string Tag { get; internal set; }
        public View View { get; internal set; }
        public bool HasOptionsMenu { get; set; }
        public bool RetainInstance { get; set; }
        public FragmentManager ChildFragmentManager => childManager ??= new FragmentManager(Activity);
        private FragmentManager childManager;

        public Android.Content.Res.Resources Resources => Activity.Resources;

        public string GetString(int resId) => Activity.GetString(resId);

        public static Fragment Instantiate(Context context, string fname) =>
            (Fragment)Activator.CreateInstance(Type.GetType(fname, throwOnError: true));

        public virtual void OnCreate(Bundle savedInstanceState) { }
        public virtual View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState) => null;
        public virtual void OnViewCreated(View view, Bundle savedInstanceState) { }
        public virtual void OnActivityCreated(Bundle savedInstanceState) { }
        public virtual void OnCreateOptionsMenu(IMenu menu, MenuInflater inflater) { }
        public virtual bool OnOptionsItemSelected(IMenuItem item) => false;
    }

    public class FragmentManager : Java.Lang.Object
    {
        private readonly FragmentActivity host;
        internal readonly List<Fragment> Fragments = new List<Fragment>();

        internal FragmentManager(FragmentActivity host) { this.host = host; }

        internal IEnumerable<Fragment> Shown => Fragments.Where(f => !f.Detached).ToList();

        public FragmentTransaction BeginTransaction() => new FragmentTransaction(this);

        public Fragment FindFragmentByTag(string tag) => Fragments.FirstOrDefault(f => f.Tag == tag);

        /// <summary>Creates the fragment's view and puts it in its container.</summary>
        internal void ShowView(Fragment fragment)
        {
            var view = fragment.OnCreateView(host.LayoutInflater, fragment.Container, null);
            fragment.View = view;
            if (view != null) fragment.Container.AddView(view);
            fragment.OnViewCreated(view, null);
            fragment.OnActivityCreated(null);
        }

        internal void Add(int containerViewId, Fragment fragment, string tag)
        {
            fragment.Activity = host;
            fragment.Tag = tag;
            fragment.Container = host.FindViewById<ViewGroup>(containerViewId);
            Fragments.Add(fragment);
            fragment.OnCreate(null);
            ShowView(fragment);
        }

        internal void Attach(Fragment fragment)
        {
            if (!fragment.Detached) return;
            fragment.Detached = false;
            ShowView(fragment);
        }

        internal void Detach(Fragment fragment)
        {
            if (fragment.Detached) return;
            fragment.Detached = true;
            if (fragment.View != null) fragment.Container.RemoveView(fragment.View);
            fragment.View = null;
        }
    }

    public class FragmentTransaction : Java.Lang.Object
    {
        private readonly FragmentManager manager;
        private readonly List<Action> ops = new List<Action>();

        internal FragmentTransaction(FragmentManager manager) { this.manager = manager; }

        public FragmentTransaction Add(int containerViewId, Fragment fragment, string tag) { ops.Add(() => manager.Add(containerViewId, fragment, tag)); return this; }
        public FragmentTransaction Attach(Fragment fragment) { ops.Add(() => manager.Attach(fragment)); return this; }
        public FragmentTransaction Detach(Fragment fragment) { ops.Add(() => manager.Detach(fragment)); return this; }

        /// <summary>
        /// Runs every queued step at once and returns 0 in this stub. In Android, commit schedules
        /// the transaction to run later on the main thread. It returns a back stack id only for
        /// transactions added to the back stack, and a negative number otherwise.
        /// </summary>
        public int Commit()
        {
            foreach (var op in ops) op();
            ops.Clear();
            return 0;
        }
    }

    public static class ActivityCompat
    {
        public static void RequestPermissions(Activity activity, string[] permissions, int requestCode)
        {
            // No prompt is shown in this stub, and each result is whatever CheckSelfPermission
            // gives, unlike Android, which asks the user for runtime permissions not yet granted.
            var grants = permissions.Select(p => (Permission)Content.ContextCompat.CheckSelfPermission(activity, p)).ToArray();
            Phone.Current.Post(() => activity.OnRequestPermissionsResult(requestCode, permissions, grants));
        }

        /// <summary>
        /// Always false in this stub, unlike Android, which returns true after the user has denied
        /// the permission without choosing not to be asked again.
        /// </summary>
        public static bool ShouldShowRequestPermissionRationale(Activity activity, string permission) => false;
    }
}

namespace Android.Support.V4.Content
{
    public static class ContextCompat
    {
        /// <summary>Granted when the app's manifest declares the permission, denied otherwise.</summary>
        public static int CheckSelfPermission(Context context, string permission) =>
            (int)(Phone.Current.Permissions.Contains(permission) ? Permission.Granted : Permission.Denied);
    }
}

namespace Android.Support.V7.App
{
    using Android.App;
    using Android.Support.V4.App;

    public class AppCompatActivity : FragmentActivity
    {
        private ActionBar actionBar;

        /// <summary>
        /// Never null in this stub, unlike Android, where it is null when the activity's theme has
        /// no action bar.
        /// </summary>
        public ActionBar SupportActionBar => actionBar ??= new ActionBar(this);

        internal ActionBar ActionBarIfAny => actionBar;
    }

    public class ActionBarActivity : AppCompatActivity { }

    public class ActionBar : Java.Lang.Object
    {
        public const int NavigationModeStandard = 0;
        public const int NavigationModeTabs = 2;

        private readonly AppCompatActivity activity;
        internal readonly List<Tab> Tabs = new List<Tab>();

        internal ActionBar(AppCompatActivity activity) { this.activity = activity; }

        public string Title { get => activity.Title; set => activity.Title = value; }

        public int NavigationMode { get; set; }

        public Tab SelectedTab { get; private set; }

        public Tab NewTab() => new Tab(this);

        public void AddTab(Tab tab)
        {
            Tabs.Add(tab);
            if (SelectedTab == null) SelectTab(tab);
        }

        public void SelectTab(Tab tab)
        {
            var ft = activity.SupportFragmentManager.BeginTransaction();
            if (SelectedTab == tab)
            {
                tab.Listener?.OnTabReselected(tab, ft);
            }
            else
            {
                if (SelectedTab != null) SelectedTab.Listener?.OnTabUnselected(SelectedTab, ft);
                SelectedTab = tab;
                tab.Listener?.OnTabSelected(tab, ft);
            }
            ft.Commit();
        }

        public class Tab : Java.Lang.Object
        {
            private readonly ActionBar bar;
            internal ITabListener Listener;

            internal Tab(ActionBar bar) { this.bar = bar; }

            public string Text { get; private set; }

            public Tab SetText(string text) { Text = text; return this; }

            public Tab SetTabListener(ITabListener listener) { Listener = listener; return this; }

            public void Select() => bar.SelectTab(this);
        }

        public interface ITabListener : Android.Runtime.IJavaObject
        {
            void OnTabReselected(Tab tab, FragmentTransaction ft);
            void OnTabSelected(Tab tab, FragmentTransaction ft);
            void OnTabUnselected(Tab tab, FragmentTransaction ft);
        }
    }

    public class AlertDialog : Dialog
    {
        public AlertDialog(Context context) : base(context) { }

        public class Builder : Java.Lang.Object
        {
            private readonly AlertParams p;

            public Builder(Context context) { p = new AlertParams(context); }

            public Builder SetTitle(string title) { p.Title = title; return this; }
            public Builder SetMessage(string message) { p.Message = message; return this; }
            public Builder SetMessage(int messageId) { p.Message = p.Context.GetString(messageId); return this; }
            public Builder SetIconAttribute(int attrId) => this;
            public Builder SetCancelable(bool cancelable) { p.Cancelable = cancelable; return this; }
            public Builder SetView(View view) { p.View = view; return this; }
            public Builder SetPositiveButton(string text, EventHandler<DialogClickEventArgs> handler) { p.Button(-1, text, handler); return this; }
            public Builder SetPositiveButton(int textId, EventHandler<DialogClickEventArgs> handler) => SetPositiveButton(p.Context.GetString(textId), handler);
            public Builder SetNegativeButton(string text, EventHandler<DialogClickEventArgs> handler) { p.Button(-2, text, handler); return this; }
            public Builder SetNeutralButton(string text, EventHandler<DialogClickEventArgs> handler) { p.Button(-3, text, handler); return this; }
            public AlertDialog Create() => p.Apply(new AlertDialog(p.Context));
            public AlertDialog Show() { var dialog = Create(); dialog.Show(); return dialog; }
        }
    }
}
