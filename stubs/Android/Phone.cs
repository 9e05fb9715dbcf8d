// Stand-in for the Android system that hosts the app: one UI thread with its message queue, the
// activity stack, the dialogs on screen, the app's resources and manifest, the device settings
// (network, GPS, Bluetooth) and the data folder. stubs/Device drives it; the app never sees it.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Xml.Linq;
using Android.App;
using Android.Content;

[assembly: InternalsVisibleTo("Device")]

namespace AndroidStandIn
{
    public sealed class Phone : IDisposable
    {
        public static Phone Current { get; private set; }

        public string DataDir { get; }
        public string AppDir { get; }
        public Assembly App { get; }
        public bool Network { get; set; } = true;
        public bool Gps { get; set; } = true;
        /// <summary>How long a Bluetooth inquiry runs before ActionDiscoveryFinished.</summary>
        public TimeSpan DiscoveryTime { get; set; } = TimeSpan.FromSeconds(12);

        internal readonly ResourceTable Res;
        internal readonly string PackageName;
        internal readonly string AppLabel;
        internal readonly HashSet<string> Permissions;
        internal readonly List<Activity> Activities = new List<Activity>();
        internal readonly List<Dialog> Dialogs = new List<Dialog>();
        internal readonly List<string> Notes = new List<string>();
        internal readonly List<(Context owner, BroadcastReceiver receiver, IntentFilter filter)> Receivers = new List<(Context, BroadcastReceiver, IntentFilter)>();
        internal readonly Dictionary<string, SharedPreferencesImpl> Preferences = new Dictionary<string, SharedPreferencesImpl>();
        internal readonly Android.Bluetooth.BluetoothHub Bluetooth;
        internal readonly Application Application;

        private readonly BlockingCollection<Action> queue = new BlockingCollection<Action>();
        private readonly Thread ui;
        private readonly object idleLock = new object();
        private int pending;
        private int busy;

        private Phone(Assembly app, string dataDir)
        {
            App = app;
            DataDir = Path.GetFullPath(dataDir);
            Directory.CreateDirectory(DataDir);
            AppDir = Path.GetDirectoryName(app.Location);
            Res = new ResourceTable(app, AppDir);
            var manifest = XDocument.Load(Path.Combine(AppDir, "AndroidManifest.xml")).Root;
            XNamespace android = "http://schemas.android.com/apk/res/android";
            PackageName = (string)manifest.Attribute("package");
            AppLabel = Res.Text((string)manifest.Element("application")?.Attribute(android + "label") ?? PackageName);
            Permissions = new HashSet<string>(manifest.Elements("uses-permission").Select(e => (string)e.Attribute(android + "name")));
            Bluetooth = new Android.Bluetooth.BluetoothHub(this);
            Application = new Application();
            ui = new Thread(Loop) { IsBackground = true, Name = "main" };
        }

        /// <summary>Boots the phone and starts the app's launcher activity.</summary>
        public static Phone Start(Assembly app, string dataDir)
        {
            Current?.Dispose();
            var phone = new Phone(app, dataDir);
            Current = phone;
            phone.ui.Start();
            var launcher = app.GetTypes().FirstOrDefault(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true)
                ?? throw new InvalidOperationException("The app has no [Activity(MainLauncher = true)]");
            phone.Post(() => phone.StartActivity(new Intent(phone.Application, launcher), null, -1));
            phone.WaitIdle();
            return phone;
        }

        public bool IsUiThread => Thread.CurrentThread == ui;

        public void Post(Action action)
        {
            lock (idleLock) pending++;
            queue.Add(action);
        }

        /// <summary>Runs an action on the UI thread and waits for it.</summary>
        public void Invoke(Action action)
        {
            if (IsUiThread) { action(); return; }
            using var done = new ManualResetEventSlim();
            Exception error = null;
            Post(() => { try { action(); } catch (Exception ex) { error = ex; } finally { done.Set(); } });
            done.Wait();
            if (error != null) throw error;
        }

        /// <summary>Waits until the UI queue is empty and no background work runs (a blocked read does not count).</summary>
        public bool WaitIdle(int timeoutMs = 20000)
        {
            var until = DateTime.UtcNow.AddMilliseconds(timeoutMs);
            lock (idleLock)
            {
                while (pending > 0 || busy > 0)
                {
                    var left = until - DateTime.UtcNow;
                    if (left <= TimeSpan.Zero) return false;
                    Monitor.Wait(idleLock, left);
                }
            }
            return true;
        }

        internal void BeginWork() { lock (idleLock) busy++; }

        internal void EndWork() { lock (idleLock) { busy--; Monitor.PulseAll(idleLock); } }

        /// <summary>Runs work on a worker thread that counts as busy until it returns.</summary>
        internal void RunInBackground(Action work)
        {
            BeginWork();
            new Thread(() =>
            {
                // A crash on a worker thread is only noted and the app keeps running, whereas on
                // Android an uncaught exception on any thread ends the app's process.
                try { work(); }
                catch (Exception ex) { Note("crash in background: " + ex.GetType().Name + ": " + ex.Message); }
                finally { EndWork(); }
            }) { IsBackground = true }.Start();
        }

        internal void Note(string text) { lock (Notes) Notes.Add(text); }

        private void Loop()
        {
            foreach (var action in queue.GetConsumingEnumerable())
            {
                // An exception thrown by queued work is noted and the loop goes on to the next
                // action, whereas on Android an uncaught exception on the main thread ends the
                // process.
                try { action(); }
                catch (Exception ex) { Note("crash: " + ex.GetType().Name + ": " + ex.Message); }
                finally { lock (idleLock) { pending--; Monitor.PulseAll(idleLock); } }
            }
        }

        public Activity Top { get { lock (Activities) return Activities.LastOrDefault(); } }

        internal Dialog TopDialog => VisibleDialogs.LastOrDefault();

        /// <summary>The dialogs in the top activity's window: those of activities below it are hidden.</summary>
        internal List<Dialog> VisibleDialogs
        {
            get
            {
                var top = Top;
                lock (Dialogs) return Dialogs.Where(d => d.OwnerActivity == null || d.OwnerActivity == top).ToList();
            }
        }

        internal void StartActivity(Intent intent, Activity caller, int requestCode)
        {
            // An intent with no component type is not resolved to another app's activity as
            // Android would: apart from the Bluetooth enable request it is only noted, and the
            // caller never gets a result.
            if (intent.ComponentType == null)
            {
                if (intent.Action == Android.Bluetooth.BluetoothAdapter.ActionRequestEnable)
                    Bluetooth.AskToEnable(caller, requestCode);
                else
                    Note("system: " + intent.Action + (intent.Data != null ? " " + intent.Data : ""));
                return;
            }
            var previous = Top;
            if ((intent.Flags & ActivityFlags.ClearTop) != 0)
            {
                lock (Activities)
                {
                    int index = Activities.FindIndex(a => a.GetType() == intent.ComponentType);
                    if (index >= 0)
                        foreach (var above in Activities.Skip(index).ToList()) Destroy(above);
                }
            }
            var activity = (Activity)Activator.CreateInstance(intent.ComponentType);
            activity.Intent = intent;
            activity.caller = caller;
            activity.requestCode = requestCode;
            lock (Activities) Activities.Add(activity);
            activity.PerformCreate();
            activity.PerformStart();
            activity.started = true;
            if (previous != null && !previous.finished && previous.started)
            {
                previous.started = false;
                previous.PerformStop();
                if ((previous.Intent.Flags & ActivityFlags.NoHistory) != 0) { previous.finished = true; Destroy(previous); }
            }
        }

        /// <summary>Removes a finishing activity, restarts the one below and hands it the result.</summary>
        internal void Finish(Activity activity)
        {
            if (activity.finished) return;
            bool wasTop = Top == activity;
            activity.finished = true;
            Destroy(activity);
            var below = Top;
            if (!wasTop || below == null) return;
            if (!below.started)
            {
                below.started = true;
                below.PerformStart();
            }
            if (activity.requestCode >= 0 && activity.caller == below)
                below.PerformActivityResult(activity.requestCode, activity.resultCode, activity.resultData);
        }

        private void Destroy(Activity activity)
        {
            if (activity.started)
            {
                activity.started = false;
                activity.PerformStop();
            }
            lock (Activities) Activities.Remove(activity);
            lock (Dialogs) Dialogs.RemoveAll(d => d.OwnerActivity == activity);
        }

        /// <summary>
        /// Receivers run at once on the calling thread, before Broadcast returns, and match on the
        /// action alone; Android delivers a registered receiver's OnReceive later on the main
        /// thread and also matches categories and data.
        /// </summary>
        internal void Broadcast(Intent intent)
        {
            List<(Context owner, BroadcastReceiver receiver, IntentFilter filter)> targets;
            lock (Receivers) targets = Receivers.Where(r => r.filter.Actions.Contains(intent.Action)).ToList();
            foreach (var target in targets) target.receiver.OnReceive(target.owner, intent);
        }

        public void Dispose()
        {
            if (Current == this) Current = null;
            Bluetooth.PowerOff();
            queue.CompleteAdding();
        }
    }

    /// <summary>The app's resources: ids from its generated Resource class, values and files from Resources/.</summary>
    internal sealed class ResourceTable
    {
        private readonly Dictionary<string, Dictionary<string, int>> byName = new Dictionary<string, Dictionary<string, int>>();
        private readonly Dictionary<int, (string kind, string name)> byId = new Dictionary<int, (string, string)>();
        private readonly Dictionary<string, string> values = new Dictionary<string, string>();
        internal readonly string Folder;

        public ResourceTable(Assembly app, string appDir)
        {
            Folder = Path.Combine(appDir, "Resources");
            var resource = app.GetTypes().FirstOrDefault(t => t.Name == "Resource" && !t.IsNested && t.Namespace == app.GetName().Name);
            foreach (var kind in resource?.GetNestedTypes() ?? Type.EmptyTypes)
            {
                var names = new Dictionary<string, int>();
                foreach (var field in kind.GetFields(BindingFlags.Public | BindingFlags.Static).Where(f => f.FieldType == typeof(int)))
                {
                    int id = (int)field.GetValue(null);
                    names[field.Name] = id;
                    byId[id] = (kind.Name, field.Name);
                }
                byName[kind.Name] = names;
            }
            var valuesDir = Path.Combine(Folder, "values");
            if (Directory.Exists(valuesDir))
                foreach (var file in Directory.GetFiles(valuesDir, "*.xml"))
                    foreach (var element in XDocument.Load(file).Root.Elements())
                        if (element.Attribute("name") != null)
                            values[element.Name.LocalName + "/" + (string)element.Attribute("name")] = Unescape(element.Value);
        }

        private static string Unescape(string text) => text.Replace("\\'", "'").Replace("\\\"", "\"").Replace("\\n", "\n");

        public int Id(string kind, string name) =>
            byName.TryGetValue(kind, out var names) && names.TryGetValue(name, out var id) ? id : 0;

        public string Name(int id)
        {
            if (byId.TryGetValue(id, out var entry)) return entry.name;
            return Android.Resource.FrameworkName(id);
        }

        public string Kind(int id) => byId.TryGetValue(id, out var entry) ? entry.kind : null;

        /// <summary>The value of a resource id, e.g. the text of a string.</summary>
        public string Value(string valueKind, int id)
        {
            var name = Name(id) ?? throw new Android.Content.Res.Resources.NotFoundException("Resource ID #0x" + id.ToString("x"));
            return values.TryGetValue(valueKind + "/" + name, out var value) ? Text(value)
                : throw new Android.Content.Res.Resources.NotFoundException(valueKind + " resource " + name);
        }

        /// <summary>Resolves a reference such as @string/name; any other text is returned as it is.</summary>
        public string Text(string text)
        {
            if (text != null && text.StartsWith("@") && text.Contains('/'))
            {
                var parts = text.Substring(1).Split('/');
                return values.TryGetValue(parts[0] + "/" + parts[1], out var value) ? value : text;
            }
            return text;
        }

        public string File(string kind, int id)
        {
            var name = Name(id) ?? throw new Android.Content.Res.Resources.NotFoundException("Resource ID #0x" + id.ToString("x"));
            // Files are looked up only in the plain layout, menu or drawable folders, whereas
            // Android would also choose among qualified folders such as drawable-hdpi or
            // layout-land.
            var folder = kind == "Layout" ? "layout" : kind == "Menu" ? "menu" : "drawable";
            foreach (var ext in new[] { ".axml", ".xml", ".png" })
            {
                var path = Path.Combine(Folder, folder, name + ext);
                if (System.IO.File.Exists(path)) return path;
            }
            throw new Android.Content.Res.Resources.NotFoundException(kind + " resource " + name);
        }
    }
}
