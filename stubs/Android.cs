// Stand-in for Android as Xamarin.Android exposes it (Mono.Android): a device with no screen that prints
// each effect a user would see as one line starting "[android] ". Only the members the app calls.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Xml.Linq;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.OS;
using Android.Runtime;
using Android.Views;

namespace Java.Lang
{
    /// <summary>
    /// Implements only enough of Java.Lang, Android.Runtime, OS, Content and Resources for the app
    /// to run off-device. Effects go to Emulator, and resources come from the app's Resource
    /// designer class and its Resources folder. Dispose here releases nothing, whereas
    /// Xamarin.Android's Dispose releases the object's Java peer.
    /// </summary>
    public class Object : IDisposable
    {
        public void Dispose() { }
    }
}

namespace Java.Interop
{
    [AttributeUsage(AttributeTargets.Method)]
    public class ExportAttribute : Attribute { }
}

namespace Android
{
    public static class Manifest
    {
        public static class Permission { public const string Camera = "android.permission.CAMERA"; }
    }

    public static class Resource
    {
        public static class Id { public const int Home = 0x0102002c; }
    }
}

namespace Android.Runtime
{
    /// <summary>What the device shows: each line is printed and kept for whoever reads the screen.</summary>
    public static class Emulator
    {
        public static readonly List<string> Lines = new List<string>();

        public static void Show(string line)
        {
            lock (Lines) Lines.Add(line);
            Console.WriteLine("[android] " + line);
        }
    }

    /// <summary>The app's main thread: work posted from another thread (the JavaScript bridge's) runs once that work returns.</summary>
    static class MainThread
    {
        static Queue<Action> posted;

        internal static bool IsInvokeRequired => posted != null;

        internal static void Post(Action action)
        {
            if (posted != null) posted.Enqueue(action);
            else action();
        }

        internal static void RunOffMainThread(Action work)
        {
            posted = new Queue<Action>();
            try
            {
                work();
            }
            finally
            {
                var queue = posted;
                posted = null;
                while (queue.Count > 0) queue.Dequeue()();
            }
        }
    }

    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.ReturnValue)]
    public class GeneratedEnumAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Assembly)]
    public class ResourceDesignerAttribute : Attribute
    {
        public ResourceDesignerAttribute(string fullName) { FullName = fullName; }
        public string FullName { get; }
        public bool IsApplication { get; set; }
    }

    public static class Extensions
    {
        /// <summary>
        /// This is a plain C# cast that throws InvalidCastException on a mismatch;
        /// Xamarin.Android's JavaCast checks the type on the Java side and may return a new
        /// wrapper.
        /// </summary>
        public static T JavaCast<T>(this Java.Lang.Object instance) => (T)(object)instance;
    }
}

namespace Android.Util
{
    public static class Log
    {
        /// <summary>
        /// Writes to standard error and returns 0, whereas Android's Log writes to logcat and
        /// returns the number of bytes written.
        /// </summary>
        public static int Error(string tag, string msg) { Console.Error.WriteLine($"E/{tag}: {msg}"); return 0; }
        public static int Debug(string tag, string msg) { Console.Error.WriteLine($"D/{tag}: {msg}"); return 0; }
    }
}

namespace Android.Graphics
{
    public struct Color
    {
        readonly int argb;
        Color(int argb) { this.argb = argb; }
        public static Color Blue => new Color(unchecked((int)0xff0000ff));
        public static explicit operator int(Color color) => color.argb;
    }
}

namespace Android.Net
{
    public class Uri : Java.Lang.Object
    {
        string text;
        public static Uri Parse(string uriString) => new Uri { text = uriString };
        public override string ToString() => text;
    }
}

namespace Android.OS
{
    public enum BuildVersionCodes { Kitkat = 19, O = 26, P = 28 }

    public static class Build
    {
        public static class VERSION
        {
            /// <summary>The device's API level: a setting of the device, which the host may change.</summary>
            public static BuildVersionCodes SdkInt { get; set; } = BuildVersionCodes.P;
        }
    }

    public class Bundle : Java.Lang.Object
    {
        internal readonly Dictionary<string, string> Values = new Dictionary<string, string>();
        public void PutString(string key, string value) => Values[key] = value;
    }

    /// <summary>Runs posted actions after their delay on a pool thread; removed ones never run.</summary>
    public class Handler : Java.Lang.Object
    {
        readonly List<Action> pending = new List<Action>();

        public bool PostDelayed(Action action, long delayMillis)
        {
            lock (pending) pending.Add(action);
            Task.Delay((int)delayMillis).ContinueWith(_ =>
            {
                bool due;
                lock (pending) due = pending.Remove(action);
                if (due) action();
            });
            // Always returns true here; Android returns false when the handler's looper is
            // quitting.
            return true;
        }

        public void RemoveCallbacks(Action action)
        {
            lock (pending) pending.RemoveAll(a => a == action);
        }
    }
}

namespace Android.Content.PM
{
    [Flags] public enum ConfigChanges { Orientation = 0x80, ScreenSize = 0x400 }
    public enum LaunchMode { Multiple, SingleTop }
    public enum ScreenOrientation { Unspecified = -1, Landscape = 0, Portrait = 1 }
    public enum Permission { Denied = -1, Granted = 0 }

    public class PackageInfo : Java.Lang.Object
    {
        public string VersionName { get; set; }
    }

    /// <summary>Reads the app's package from its manifest; other packages are those the device has installed.</summary>
    public class PackageManager : Java.Lang.Object
    {
        public static readonly List<string> Installed = new List<string>();
        static XElement manifest;

        internal static XElement Manifest => manifest ??= XElement.Load(Path.Combine(AppContext.BaseDirectory, "Properties", "AndroidManifest.xml"));

        public PackageInfo GetPackageInfo(string packageName, int flags)
        {
            if (packageName != (string)Manifest.Attribute("package"))
                throw new Exception("NameNotFoundException: " + packageName);
            return new PackageInfo { VersionName = (string)Manifest.Attribute(Res.Resources.AndroidNs + "versionName") };
        }

        public Intent GetLaunchIntentForPackage(string packageName) =>
            Installed.Contains(packageName) ? new Intent { Package = packageName } : null;
    }
}

namespace Android.Content.Res
{
    public class DisplayMetrics
    {
        /// <summary>
        /// These are fixed values whatever the screen; on a device they come from the display.
        /// </summary>
        public int WidthPixels { get; set; } = 1080;
        public int HeightPixels { get; set; } = 1920;
        public float Density { get; set; } = 2.625f;
    }

    /// <summary>The app's resources: ids from its Resource class, files from its Resources folder.</summary>
    public class Resources
    {
        internal static readonly XNamespace AndroidNs = "http://schemas.android.com/apk/res/android";
        public static Resources System { get; } = new Resources();
        public DisplayMetrics DisplayMetrics { get; } = new DisplayMetrics();

        static IEnumerable<FieldInfo> Fields(string kind) =>
            from assembly in AppDomain.CurrentDomain.GetAssemblies()
            let designer = assembly.GetCustomAttribute<ResourceDesignerAttribute>()
            where designer != null
            from field in assembly.GetType(designer.FullName).GetNestedType(kind).GetFields()
            select field;

        internal static int Id(string name) => (int)Fields("Id").Single(f => f.Name == name).GetValue(null);

        /// <summary>The file of a resource, which fails as on a device when there is none.</summary>
        internal static string File(int id, string kind)
        {
            var name = Fields(kind).FirstOrDefault(f => (int)f.GetValue(null) == id)?.Name;
            var folder = Path.Combine(AppContext.BaseDirectory, "Resources", kind.ToLowerInvariant());
            return (name == null ? null : Directory.GetFiles(folder, name + ".*").FirstOrDefault())
                ?? throw new Exception($"Resources.NotFoundException: {kind} 0x{id:x}");
        }

        internal static View Inflate(int layoutId) => Inflate(XElement.Load(File(layoutId, "Layout")));

        static View Inflate(XElement element)
        {
            var name = element.Name.LocalName.Split('.').Last();
            var view = (View)Activator.CreateInstance(typeof(View).Assembly.GetTypes().Single(t => t.Name == name && typeof(View).IsAssignableFrom(t)));
            var id = (string)element.Attribute(AndroidNs + "id");
            if (id != null)
                view.Id = Id(id.Split('/')[1]);
            foreach (var child in element.Elements())
                ((ViewGroup)view).AddView(Inflate(child));
            return view;
        }
    }
}

namespace Android.Content
{
    [Flags] public enum ActivityFlags { NewTask = 0x10000000, SingleTop = 0x20000000, ClearTop = 0x4000000, ClearTask = 0x8000 }
    public enum FileCreationMode { Private = 0 }

    public interface ISharedPreferences
    {
        ISharedPreferencesEditor Edit();
        string GetString(string key, string defValue);
    }

    public interface ISharedPreferencesEditor
    {
        ISharedPreferencesEditor PutString(string key, string value);
        void Apply();
    }

    /// <summary>Preferences kept in the device's memory, one file a name.</summary>
    class SharedPreferences : Java.Lang.Object, ISharedPreferences, ISharedPreferencesEditor
    {
        internal static readonly Dictionary<string, SharedPreferences> Files = new Dictionary<string, SharedPreferences>();
        readonly Dictionary<string, string> values = new Dictionary<string, string>(), edits = new Dictionary<string, string>();

        /// <summary>
        /// Returns the preferences object itself, so every editor shares one set of pending edits;
        /// Android gives a new editor on each call.
        /// </summary>
        public ISharedPreferencesEditor Edit() => this;
        public string GetString(string key, string defValue) => values.TryGetValue(key, out var value) ? value : defValue;
        public ISharedPreferencesEditor PutString(string key, string value) { edits[key] = value; return this; }

        public void Apply()
        {
            foreach (var edit in edits) values[edit.Key] = edit.Value;
            edits.Clear();
        }
    }

    public class Context : Java.Lang.Object
    {
        public const string WindowService = "window", NotificationService = "notification";
        static readonly WindowManager windowManager = new WindowManager();

        public Context ApplicationContext => Android.App.Application.Context;
        public PackageManager PackageManager { get; } = new PackageManager();
        public string PackageName => (string)PackageManager.Manifest.Attribute("package");

        /// <summary>An intent naming an activity class creates that activity; the others leave the app and are printed.</summary>
        public void StartActivity(Intent intent)
        {
            if (intent.Component != null && typeof(Activity).IsAssignableFrom(intent.Component))
                Activity.Launch(intent);
            else
                Emulator.Show("intent sent: " + intent);
        }

        public ISharedPreferences GetSharedPreferences(string name, FileCreationMode mode)
        {
            lock (SharedPreferences.Files)
                return SharedPreferences.Files.TryGetValue(name, out var file) ? file : SharedPreferences.Files[name] = new SharedPreferences();
        }

        public Java.Lang.Object GetSystemService(string name) =>
            name == WindowService ? windowManager : name == NotificationService ? NotificationManager.FromContext(this) : null;
    }

    public class Intent : Java.Lang.Object
    {
        public const string ActionView = "android.intent.action.VIEW";
        public const string CategoryDefault = "android.intent.category.DEFAULT", CategoryBrowsable = "android.intent.category.BROWSABLE";
        readonly Bundle extras = new Bundle();

        public Intent() { }
        public Intent(string action) { Action = action; }
        public Intent(Context packageContext, Type type) { Component = type; }

        public string Action { get; set; }
        public Type Component { get; set; }
        public string Package { get; set; }
        public ActivityFlags Flags { get; set; }
        public Android.Net.Uri Data { get; set; }
        public string DataString => Data?.ToString();

        public string GetStringExtra(string name) => extras.Values.TryGetValue(name, out var value) ? value : null;
        public bool HasExtra(string name) => extras.Values.ContainsKey(name);
        public void RemoveExtra(string name) => extras.Values.Remove(name);
        public Intent PutExtra(string name, string value) { extras.PutString(name, value); return this; }
        public Intent AddFlags(ActivityFlags flags) { Flags |= flags; return this; }
        public Intent SetData(Android.Net.Uri data) { Data = data; return this; }

        public Intent PutExtras(Bundle bundle)
        {
            foreach (var value in bundle.Values) extras.PutString(value.Key, value.Value);
            return this;
        }

        public override string ToString() =>
            string.Join(" ", new[] { Action, DataString, Component?.Name, Package, Flags == 0 ? null : Flags.ToString() }
                .Concat(extras.Values.Select(e => e.Key + "=" + e.Value)).Where(s => s != null));
    }
}
