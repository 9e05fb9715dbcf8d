// Stand-in for the smaller Android namespaces the app uses: Android.OS (AsyncTask on a worker thread,
// Build), Android.Text, Android.Util, Android.Graphics, Android.Net, Android.Locations,
// Android.Provider, and the framework's own Android.Resource ids and Android.Manifest permissions.
using System;
using System.Linq;
using System.Text.RegularExpressions;
using AndroidStandIn;

namespace Android
{
    public static class Manifest
    {
        public static class Permission
        {
            public const string Bluetooth = "android.permission.BLUETOOTH";
            public const string BluetoothAdmin = "android.permission.BLUETOOTH_ADMIN";
            public const string BluetoothConnect = "android.permission.BLUETOOTH_CONNECT";
            public const string BluetoothScan = "android.permission.BLUETOOTH_SCAN";
            public const string AccessCoarseLocation = "android.permission.ACCESS_COARSE_LOCATION";
            public const string AccessFineLocation = "android.permission.ACCESS_FINE_LOCATION";
        }
    }

    /// <summary>The framework's resources, with the ids the platform gives them.</summary>
    public static class Resource
    {
        public static class Id
        {
            public const int Content = 0x01020002;
            public const int Text1 = 0x01020014;
        }

        public static class Layout
        {
            public const int SimpleSpinnerItem = 0x01090008;
            public const int SimpleSpinnerDropDownItem = 0x01090009;
        }

        public static class Attribute
        {
            public const int AlertDialogIcon = 0x01010355;
        }

        public static class Style
        {
            public const int ThemeDeviceDefaultLightDarkActionBar = 0x01030129;
        }

        internal static string FrameworkName(int id) =>
            id == Id.Content ? "content" : id == Id.Text1 ? "text1" : null;

        /// <summary>The framework's spinner rows are one TextView with id text1.</summary>
        internal static Views.View FrameworkLayout(int id) =>
            id == Layout.SimpleSpinnerItem || id == Layout.SimpleSpinnerDropDownItem ? new Widget.TextView { Id = Id.Text1 } : null;
    }
}

namespace Android.OS
{
    public sealed class Bundle : Java.Lang.Object { }

    public interface IParcelable : Android.Runtime.IJavaObject { }

    public interface IBinder : Android.Runtime.IJavaObject { }

    public class Binder : Java.Lang.Object, IBinder { }

    public enum BuildVersionCodes { Lollipop = 21, M = 23, Q = 29, R = 30, S = 31, SV2 = 32, Tiramisu = 33 }

    public static class Build
    {
        public static class VERSION
        {
            /// <summary>
            /// Fixed at 33 here, whereas Android reports the running device's API level.
            /// </summary>
            public static BuildVersionCodes SdkInt => BuildVersionCodes.Tiramisu;
        }
    }

    /// <summary>OnPreExecute on the caller's (UI) thread, DoInBackground on a worker, OnPostExecute posted back.</summary>
    public abstract class AsyncTask : Java.Lang.Object
    {
        private volatile bool cancelled;

        protected virtual void OnPreExecute() { }

        protected abstract Java.Lang.Object DoInBackground(params Java.Lang.Object[] @params);

        protected virtual void OnPostExecute(Java.Lang.Object result) { }

        /// <summary>
        /// Always returns true here and never interrupts the worker, whereas Android returns false
        /// once the task has finished and calls OnCancelled instead of OnPostExecute.
        /// </summary>
        public bool Cancel(bool mayInterruptIfRunning) { cancelled = true; return true; }

        /// <summary>
        /// A second Execute runs the task again here, whereas Android throws IllegalStateException.
        /// </summary>
        public AsyncTask Execute(params Java.Lang.Object[] @params)
        {
            OnPreExecute();
            var phone = Phone.Current;
            phone.RunInBackground(() =>
            {
                var result = DoInBackground(@params);
                if (!cancelled) phone.Post(() => OnPostExecute(result));
            });
            return this;
        }
    }

    public abstract class AsyncTask<TParams, TProgress, TResult> : Java.Lang.Object
    {
        private volatile bool cancelled;

        protected virtual void OnPreExecute() { }

        protected abstract TResult RunInBackground(params TParams[] @params);

        protected virtual void OnPostExecute(TResult result) { }

        public bool Cancel(bool mayInterruptIfRunning) { cancelled = true; return true; }

        public AsyncTask<TParams, TProgress, TResult> Execute(params TParams[] @params)
        {
            OnPreExecute();
            var phone = Phone.Current;
            phone.RunInBackground(() =>
            {
                var result = RunInBackground(@params);
                if (!cancelled) phone.Post(() => OnPostExecute(result));
            });
            return this;
        }
    }
}

namespace Android.Text
{
    public interface ISpanned : Java.Lang.ICharSequence { }

    public sealed class SpannedString : Java.Lang.Object, ISpanned
    {
        public SpannedString(string text) { Boxed = text; }

        public int Length() => ((string)Boxed).Length;
    }

    public static class Html
    {
        /// <summary>The text without its tags, entities decoded and &lt;br&gt; as a line break.</summary>
        public static ISpanned FromHtml(string source)
        {
            // Only <br> becomes a line break here, whereas Android's fromHtml also breaks lines at
            // block tags such as <p> and collapses runs of whitespace.
            var text = Regex.Replace(source ?? "", @"<br\s*/?>", "\n", RegexOptions.IgnoreCase);
            text = Regex.Replace(text, "<[^>]*>", "");
            return new SpannedString(System.Net.WebUtility.HtmlDecode(text));
        }
    }

    public interface IInputFilter : Android.Runtime.IJavaObject
    {
        Java.Lang.ICharSequence FilterFormatted(Java.Lang.ICharSequence source, int start, int end, ISpanned dest, int dstart, int dend);
    }

    public class InputFilterLengthFilter : Java.Lang.Object, IInputFilter
    {
        private readonly int max;

        public InputFilterLengthFilter(int max) { this.max = max; }

        /// <summary>Keeps as much of the new text as fits in max characters; null keeps it all.</summary>
        public Java.Lang.ICharSequence FilterFormatted(Java.Lang.ICharSequence source, int start, int end, ISpanned dest, int dstart, int dend)
        {
            // Android's LengthFilter also shortens keep by one when the cut would split a
            // surrogate pair, but this one does not.
            int keep = max - (dest.Length() - (dend - dstart));
            if (keep <= 0) return new Java.Lang.String("");
            if (keep >= end - start) return null;
            return new Java.Lang.String(source.ToString().Substring(start, keep));
        }
    }

    public class TextChangedEventArgs : EventArgs
    {
        public TextChangedEventArgs(System.Collections.Generic.IEnumerable<char> text, int start, int before, int after)
        {
            Text = text; Start = start; BeforeCount = before; AfterCount = after;
        }

        public System.Collections.Generic.IEnumerable<char> Text { get; }
        public int Start { get; }
        public int BeforeCount { get; }
        public int AfterCount { get; }
    }
}

namespace Android.Text.Style
{
    public class ForegroundColorSpan : Java.Lang.Object { }
}

namespace Android.Media
{
    public class AudioManager : Java.Lang.Object { }
}

namespace Android.Preferences
{
    public class PreferenceManager : Java.Lang.Object { }
}

namespace Android.Util
{
    public enum ComplexUnitType { Px = 0, Dip = 1, Sp = 2 }

    public static class Log
    {
        /// <summary>
        /// Writes to standard error and returns 0, whereas Android returns the number of bytes
        /// written; Verbose below drops its message entirely.
        /// </summary>
        public static int Error(string tag, string msg) { Console.Error.WriteLine("E/" + tag + ": " + msg); return 0; }

        public static int Verbose(string tag, string msg) => 0;
    }

    public static class Patterns
    {
        public static readonly Java.Util.Regex.Pattern EmailAddress = Java.Util.Regex.Pattern.Compile(
            @"[a-zA-Z0-9+._%\-]{1,256}@[a-zA-Z0-9][a-zA-Z0-9\-]{0,64}(\.[a-zA-Z0-9][a-zA-Z0-9\-]{0,25})+");

        public static readonly Java.Util.Regex.Pattern WebUrl = Java.Util.Regex.Pattern.Compile(
            @"((https?|rtsp)://)?(([a-zA-Z0-9]([a-zA-Z0-9\-]{0,61}[a-zA-Z0-9])?\.)+[a-zA-Z]{2,63}|\d{1,3}(\.\d{1,3}){3})(:\d{1,5})?(/[^\s]*)?");
    }
}

namespace Android.Graphics
{
    public struct Color
    {
        public Color(int argb) { ToArgb = argb; }

        public int ToArgb { get; }
        public byte A => (byte)(ToArgb >> 24);

        public static Color Transparent => new Color(0);

        /// <summary>#RRGGBB or #AARRGGBB.</summary>
        public static Color ParseColor(string colorString)
        {
            // Colour names such as "red" throw here, whereas Android's parseColor accepts a set of
            // them.
            if (colorString == null || !colorString.StartsWith("#") || (colorString.Length != 7 && colorString.Length != 9))
                throw new ArgumentException("Unknown color");
            long value = Convert.ToInt64(colorString.Substring(1), 16);
            if (colorString.Length == 7) value |= 0xFF000000;
            return new Color((int)value);
        }

        public override string ToString() => A == 0xFF ? "#" + (ToArgb & 0xFFFFFF).ToString("X6") : "#" + ToArgb.ToString("X8");
    }

    public sealed class PorterDuff : Java.Lang.Object
    {
        public sealed class Mode : Java.Lang.Object
        {
            private Mode() { }

            public static Mode Multiply { get; } = new Mode();
        }
    }

    public sealed class Typeface : Java.Lang.Object
    {
        private Typeface() { }

        public static Typeface CreateFromAsset(Content.Res.AssetManager mgr, string path)
        {
            try { mgr.Open(path).Dispose(); }
            catch (Java.IO.IOException) { throw new Java.Lang.RuntimeException("Font asset not found " + path); }
            return new Typeface();
        }
    }
}

namespace Android.Graphics.Drawables
{
    public class Drawable : Java.Lang.Object
    {
        internal readonly int ResourceId;

        internal Drawable(int resourceId) { ResourceId = resourceId; }
    }
}

namespace Android.Net
{
    public class ConnectivityManager : Java.Lang.Object
    {
        private readonly Phone phone;

        internal ConnectivityManager(Phone phone) { this.phone = phone; }

        /// <summary>Follows the device's network setting: null when it is off.</summary>
        public NetworkInfo ActiveNetworkInfo => phone.Network ? new NetworkInfo() : null;
    }

    public class NetworkInfo : Java.Lang.Object
    {
        internal NetworkInfo() { }

        /// <summary>
        /// Always true here, whereas Android's reflects the network's current state.
        /// </summary>
        public bool IsConnected => true;
    }

    public sealed class Uri : Java.Lang.Object
    {
        private readonly string text;

        private Uri(string text) { this.text = text; }

        public static Uri Parse(string uriString) => new Uri(uriString);

        public override string ToString() => text;
    }
}

namespace Android.Locations
{
    public class LocationManager : Java.Lang.Object
    {
        public const string GpsProvider = "gps";
        private readonly Phone phone;

        internal LocationManager(Phone phone) { this.phone = phone; }

        /// <summary>
        /// Any provider other than gps, such as "network", reports off here, whereas Android
        /// reports that provider's real setting.
        /// </summary>
        public bool IsProviderEnabled(string provider) => provider == GpsProvider && phone.Gps;
    }
}

namespace Android.Provider
{
    public static class Settings
    {
        public const string ActionLocationSourceSettings = "android.settings.LOCATION_SOURCE_SETTINGS";
    }
}

namespace Android.Database
{
    public abstract class DataSetObserver : Java.Lang.Object
    {
        public virtual void OnChanged() { }
    }
}
