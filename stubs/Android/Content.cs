// Stand-in for Android.Content (contexts, intents, broadcasts, preferences, content values),
// Android.Content.Res and Android.Content.PM. Preferences are stored in a file under the data folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using AndroidStandIn;

namespace Android.Content
{
    /// <summary>
    /// Imitates contexts, intents, broadcast registration, shared preferences and resource lookup
    /// on top of the current Phone. Preferences are kept in memory for each name and saved as JSON.
    /// </summary>
    public enum FileCreationMode { Private = 0, WorldReadable = 1, WorldWriteable = 2, Append = 32768 }

    [Flags]
    public enum ActivityFlags { NoHistory = 0x40000000, NewTask = 0x10000000, ClearTop = 0x04000000 }

    public abstract class Context : Java.Lang.Object
    {
        public const string ConnectivityService = "connectivity";
        public const string LocationService = "location";
        public const string InputMethodService = "input_method";

        internal static Phone Phone => Phone.Current;

        public virtual Context ApplicationContext => Phone.Application;

        public string PackageName => Phone.PackageName;

        public Res.Resources Resources => Res.Resources.Instance;

        public Res.AssetManager Assets => new Res.AssetManager(Path.Combine(Phone.AppDir, "Assets"));

        public string GetString(int resId) => Phone.Res.Value("string", resId);

        public ISharedPreferences GetSharedPreferences(string name, FileCreationMode mode)
        {
            lock (Phone.Preferences)
            {
                if (!Phone.Preferences.TryGetValue(name, out var prefs))
                    Phone.Preferences[name] = prefs = new SharedPreferencesImpl(Path.Combine(Phone.DataDir, "shared_prefs", name + ".json"));
                return prefs;
            }
        }

        public Java.Lang.Object GetSystemService(string name)
        {
            switch (name)
            {
                case ConnectivityService: return new Net.ConnectivityManager(Phone);
                case LocationService: return new Locations.LocationManager(Phone);
                case InputMethodService: return new Views.InputMethods.InputMethodManager();
            }
            return null;
        }

        public virtual void StartActivity(Intent intent)
        {
            var phone = Phone;
            phone.Post(() => phone.StartActivity(intent, this as App.Activity, -1));
        }

        public Intent RegisterReceiver(BroadcastReceiver receiver, IntentFilter filter)
        {
            lock (Phone.Receivers) Phone.Receivers.Add((this, receiver, filter));
            // Android returns the current sticky broadcast that matches the filter, if there is
            // one; this stub always returns null.
            return null;
        }

        public void UnregisterReceiver(BroadcastReceiver receiver)
        {
            lock (Phone.Receivers)
            {
                if (Phone.Receivers.RemoveAll(r => r.receiver == receiver) == 0)
                    throw new Java.Lang.RuntimeException("Receiver not registered: " + receiver);
            }
        }
    }

    public class ContextWrapper : Context { }

    public class Intent : Java.Lang.Object
    {
        private readonly Dictionary<string, object> extras = new Dictionary<string, object>();

        internal Type ComponentType { get; }
        public string Action { get; set; }
        internal Android.Net.Uri Data { get; }
        internal ActivityFlags Flags { get; private set; }

        public Intent() { }

        public Intent(string action) { Action = action; }

        public Intent(string action, Android.Net.Uri uri) { Action = action; Data = uri; }

        public Intent(Context packageContext, Type type) { ComponentType = type; }

        public Intent AddFlags(ActivityFlags flags) { Flags |= flags; return this; }

        public Intent PutExtra(string name, string value) { extras[name] = value; return this; }

        public Intent PutExtra(string name, int value) { extras[name] = value; return this; }

        public Intent PutExtra(string name, OS.IParcelable value) { extras[name] = value; return this; }

        public string GetStringExtra(string name) => extras.TryGetValue(name, out var value) ? value as string : null;

        public int GetIntExtra(string name, int defaultValue) => extras.TryGetValue(name, out var value) && value is int i ? i : defaultValue;

        public OS.IParcelable GetParcelableExtra(string name) => extras.TryGetValue(name, out var value) ? value as OS.IParcelable : null;
    }

    public class IntentFilter : Java.Lang.Object
    {
        internal readonly List<string> Actions = new List<string>();

        public void AddAction(string action) => Actions.Add(action);
    }

    public abstract class BroadcastReceiver : Java.Lang.Object
    {
        public abstract void OnReceive(Context context, Intent intent);
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class BroadcastReceiverAttribute : Attribute
    {
        public bool Enabled { get; set; }
        public bool Exported { get; set; }
    }

    public interface ISharedPreferences : Android.Runtime.IJavaObject
    {
        string GetString(string key, string defValue);
        ISharedPreferencesEditor Edit();
    }

    public interface ISharedPreferencesEditor : Android.Runtime.IJavaObject
    {
        ISharedPreferencesEditor PutString(string key, string value);
        ISharedPreferencesEditor Remove(string key);
        void Apply();
        bool Commit();
    }

    /// <summary>Preferences kept in memory and written to a JSON file on Apply/Commit.</summary>
    internal sealed class SharedPreferencesImpl : Java.Lang.Object, ISharedPreferences
    {
        private readonly string path;
        private readonly Dictionary<string, string> map;

        public SharedPreferencesImpl(string path)
        {
            this.path = path;
            map = File.Exists(path) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(path)) : new Dictionary<string, string>();
        }

        public string GetString(string key, string defValue)
        {
            lock (map) return map.TryGetValue(key, out var value) ? value : defValue;
        }

        public ISharedPreferencesEditor Edit() => new Editor(this);

        private sealed class Editor : Java.Lang.Object, ISharedPreferencesEditor
        {
            private readonly SharedPreferencesImpl prefs;
            private readonly Dictionary<string, string> changes = new Dictionary<string, string>();

            public Editor(SharedPreferencesImpl prefs) { this.prefs = prefs; }

            public ISharedPreferencesEditor PutString(string key, string value) { changes[key] = value; return this; }

            public ISharedPreferencesEditor Remove(string key) { changes[key] = null; return this; }

            /// <summary>
            /// Android's Apply updates memory at once and writes the file in the background; here
            /// it writes synchronously through Commit.
            /// </summary>
            public void Apply() => Commit();

            public bool Commit()
            {
                lock (prefs.map)
                {
                    foreach (var change in changes)
                    {
                        if (change.Value == null) prefs.map.Remove(change.Key);
                        else prefs.map[change.Key] = change.Value;
                    }
                    changes.Clear();
                    Directory.CreateDirectory(Path.GetDirectoryName(prefs.path));
                    File.WriteAllText(prefs.path, JsonSerializer.Serialize(prefs.map));
                }
                // Android returns false when the write fails; here a failed write throws instead.
                return true;
            }
        }
    }

    public sealed class ContentValues : Java.Lang.Object
    {
        internal readonly Dictionary<string, object> Values = new Dictionary<string, object>();

        public void Put(string key, string value) => Values[key] = value;

        public void Put(string key, byte[] value) => Values[key] = value;
    }

    public class DialogClickEventArgs : EventArgs
    {
        public DialogClickEventArgs(int which) { Which = which; }

        public int Which { get; }
    }

    public interface IDialogInterface : Android.Runtime.IJavaObject
    {
        void Cancel();
        void Dismiss();
    }

    public interface IDialogInterfaceOnCancelListener : Android.Runtime.IJavaObject
    {
        void OnCancel(IDialogInterface dialog);
    }
}

namespace Android.Content.PM
{
    public enum Permission { Granted = 0, Denied = -1 }

    [Flags]
    public enum ConfigChanges { Orientation = 0x80, ScreenSize = 0x400 }
}

namespace Android.Content.Res
{
    public sealed class Resources : Java.Lang.Object
    {
        internal static readonly Resources Instance = new Resources();

        private static ResourceTable Table => Phone.Current.Res;

        public Graphics.Color GetColor(int id) => Graphics.Color.ParseColor(Table.Value("color", id));

        public Graphics.Drawables.Drawable GetDrawable(int id)
        {
            Table.File("Drawable", id);
            return new Graphics.Drawables.Drawable(id);
        }

        public int GetDimensionPixelSize(int id)
        {
            var text = Table.Value("dimen", id);
            // Android converts dp and sp values to pixels using the screen density; this stub
            // takes the leading number and ignores the unit.
            var number = new string(text.TakeWhile(c => char.IsDigit(c) || c == '.').ToArray());
            return (int)Math.Round(double.Parse(number, System.Globalization.CultureInfo.InvariantCulture));
        }

        public string GetString(int id) => Table.Value("string", id);

        public class NotFoundException : Exception
        {
            public NotFoundException(string message) : base(message) { }
        }
    }

    public sealed class AssetManager : Java.Lang.Object
    {
        private readonly string folder;

        internal AssetManager(string folder) { this.folder = folder; }

        public Stream Open(string fileName)
        {
            var path = Path.Combine(folder, fileName);
            if (!File.Exists(path)) throw new Java.IO.IOException(fileName);
            return File.OpenRead(path);
        }
    }
}
