// Stand-in for Android's activities, dialogs, services, notifications, views and web view (Mono.Android).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Views.Animations;

namespace Android.App
{
    /// <summary>
    /// Imitates activities, dialogs, notifications, views and widgets as objects that print their
    /// effects. Activity.Launch stands for Android creating an activity from an intent, and
    /// Dialog.Showing holds the one dialog on screen.
    /// </summary>
    public enum Result { Canceled = 0, Ok = -1 }
    public enum NotificationImportance { Low = 2, Default = 3, High = 4 }
    [Flags] public enum PendingIntentFlags { OneShot = 0x40000000 }

    [AttributeUsage(AttributeTargets.Class)]
    public class ActivityAttribute : Attribute
    {
        public string Theme { get; set; }
        public string Label { get; set; }
        public bool MainLauncher { get; set; }
        public bool AlwaysRetainTaskState { get; set; }
        public ConfigChanges ConfigurationChanges { get; set; }
        public LaunchMode LaunchMode { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class ServiceAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class IntentFilterAttribute : Attribute
    {
        public IntentFilterAttribute(string[] actions) { Actions = actions; }
        public string[] Actions { get; }
        public string[] Categories { get; set; }
        public string DataScheme { get; set; }
    }

    public class Application : Context
    {
        public static Context Context { get; } = new Application();
    }

    public class Service : Context { }

    public class Activity : Context
    {
        ScreenOrientation requestedOrientation = ScreenOrientation.Unspecified;

        internal View Content { get; private set; }
        public Intent Intent { get; set; }
        public string Title { get; set; }

        public ScreenOrientation RequestedOrientation
        {
            get => requestedOrientation;
            set
            {
                requestedOrientation = value;
                Emulator.Show("orientation requested: " + value);
                if (value != ScreenOrientation.Unspecified)
                    Display.Current.Rotation = value == ScreenOrientation.Landscape ? SurfaceOrientation.Rotation90 : SurfaceOrientation.Rotation0;
            }
        }

        /// <summary>Android's part: creates the activity an intent names and runs its creation.</summary>
        public static Activity Launch(Intent intent)
        {
            Emulator.Show("activity started: " + intent);
            var activity = (Activity)System.Activator.CreateInstance(intent.Component);
            activity.Intent = intent;
            // Only OnCreate runs; Android follows it with OnStart and OnResume, which here are
            // left to the caller.
            activity.OnCreate(null);
            return activity;
        }

        public void PerformResume() => OnResume();
        public void PerformPause() => OnPause();
        public void PerformDestroy() => OnDestroy();
        public void PerformNewIntent(Intent intent) => OnNewIntent(intent);
        public void PerformActivityResult(int requestCode, Result resultCode, Intent data) => OnActivityResult(requestCode, resultCode, data);

        protected virtual void OnCreate(Bundle savedInstanceState) { }
        protected virtual void OnResume() { }
        protected virtual void OnPause() { }
        protected virtual void OnDestroy() { }
        protected virtual void OnNewIntent(Intent intent) { }
        protected virtual void OnActivityResult(int requestCode, Result resultCode, Intent data) { }
        public virtual bool OnOptionsItemSelected(IMenuItem item) => false;
        public virtual void OnBackPressed() => Finish();
        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Permission[] grantResults) { }

        public void SetContentView(int layoutResID) => Content = Resources.Inflate(layoutResID);
        public void SetContentView(View view) => Content = view;
        public T FindViewById<T>(int id) where T : View => (T)Content?.FindViewById(id);
        /// <summary>
        /// Only prints, whereas Android's Finish goes on to pause and destroy the activity, running
        /// OnPause and OnDestroy.
        /// </summary>
        public void Finish() => Emulator.Show("activity finished: " + GetType().Name);

        public bool MoveTaskToBack(bool nonRoot)
        {
            Emulator.Show("moved to back: " + GetType().Name);
            return true;
        }
    }

    public class Dialog : Java.Lang.Object
    {
        bool created;

        public Dialog(Context context, int themeResId = 0) { Context = context; }

        /// <summary>The dialog on the device's screen, if any.</summary>
        public static Dialog Showing { get; private set; }
        public Context Context { get; }
        public View ContentView { get; private set; }

        protected virtual void OnCreate(Bundle savedInstanceState) { }
        public void SetContentView(int layoutResID) => ContentView = Resources.Inflate(layoutResID);
        public void SetContentView(View view) => ContentView = view;
        public View FindViewById(int id) => ContentView?.FindViewById(id);
        /// <summary>
        /// The flag is ignored here; on Android, false stops Back from dismissing the dialog.
        /// </summary>
        public void SetCancelable(bool flag) { }

        public virtual void Show()
        {
            if (!created)
                OnCreate(null);
            created = true;
            Showing = this;
            Emulator.Show("dialog shown: " + (ContentView is Android.Widget.TextView text ? text.Text : GetType().Name));
        }

        public void Dismiss()
        {
            // Only the dialog shown last can be dismissed, so one covered by a later Show stays
            // undismissed; Android dismisses any showing dialog.
            if (Showing != this) return;
            Showing = null;
            Emulator.Show("dialog dismissed: " + GetType().Name);
        }
    }

    public class AlertDialog : Dialog
    {
        public AlertDialog(Context context, int themeResId = 0) : base(context, themeResId) { }
    }

    public class ProgressDialog : AlertDialog
    {
        public ProgressDialog(Context context) : base(context) { }
        public ProgressDialog(Context context, int theme) : base(context, theme) { }
        public void SetInverseBackgroundForced(bool forceInverseBackground) { }
    }

    public class PendingIntent : Java.Lang.Object
    {
        /// <summary>
        /// The intent, flags and request code are ignored, so the notification opens nothing.
        /// </summary>
        public static PendingIntent GetActivity(Context context, int requestCode, Intent intent, PendingIntentFlags flags) => new PendingIntent();
    }

    public class Notification : Java.Lang.Object
    {
        string title, text, channelId;

        public override string ToString() => $"{title}: {text}" + (channelId == null ? "" : " (channel " + channelId + ")");

        public class Builder : Java.Lang.Object
        {
            readonly Notification notification = new Notification();

            public Builder(Context context) { }
            public Builder SetContentTitle(string title) { notification.title = title; return this; }
            public Builder SetContentText(string text) { notification.text = text; return this; }
            public Builder SetContentIntent(PendingIntent intent) => this;
            public Builder SetSmallIcon(int icon) { Resources.File(icon, "Drawable"); return this; }
            public Builder SetContentInfo(string info) => this;
            public Builder SetChannelId(string channelId) { notification.channelId = channelId; return this; }
            public Notification Build() => notification;
        }
    }

    public class NotificationChannel : Java.Lang.Object
    {
        public NotificationChannel(string id, string name, NotificationImportance importance) { }
        public string Description { get; set; }
        public int LightColor { get; set; }
        public void EnableLights(bool lights) { }
        public void SetVibrationPattern(long[] pattern) { }
    }

    public class NotificationManager : Java.Lang.Object
    {
        static readonly NotificationManager manager = new NotificationManager();

        public static NotificationManager FromContext(Context context) => manager;
        /// <summary>
        /// Ignored here, whereas Android registers the channel, which notifications using that
        /// channel id need from API 26 on.
        /// </summary>
        public void CreateNotificationChannel(NotificationChannel channel) { }
        /// <summary>
        /// The id is ignored, so posting twice with one id prints two notifications where Android
        /// would replace the first.
        /// </summary>
        public void Notify(int id, Notification notification) => Emulator.Show("notification posted: " + notification);
    }
}

namespace Android.Views
{
    public enum SurfaceOrientation { Rotation0, Rotation90, Rotation180, Rotation270 }
    public enum ViewStates { Visible = 0, Invisible = 4, Gone = 8 }

    public interface IMenuItem { int ItemId { get; } }
    public interface IWindowManager { Display DefaultDisplay { get; } }

    public class Display
    {
        internal static readonly Display Current = new Display();
        public SurfaceOrientation Rotation { get; internal set; }
    }

    class WindowManager : Java.Lang.Object, IWindowManager
    {
        public Display DefaultDisplay => Display.Current;
    }

    public class View : Java.Lang.Object
    {
        ViewStates visibility;

        public View() { }
        public View(Context context) { Context = context; }

        public Context Context { get; }

        /// <summary>Only the main thread may change a view, as on a device.</summary>
        public ViewStates Visibility
        {
            get => visibility;
            set => visibility = MainThread.IsInvokeRequired ? throw new InvalidOperationException("CalledFromWrongThreadException: only the main thread may touch its views") : value;
        }
        public int Id { get; set; }
        public virtual View FindViewById(int id) => Id == id ? this : null;
        public void SetBackgroundResource(int resid) => Resources.File(resid, "Drawable");
    }

    public class ViewGroup : View
    {
        readonly List<View> children = new List<View>();

        public ViewGroup() { }
        public ViewGroup(Context context) : base(context) { }

        public void AddView(View child) => children.Add(child);
        public void RemoveAllViews() => children.Clear();
        public override View FindViewById(int id) => base.FindViewById(id) ?? children.Select(c => c.FindViewById(id)).FirstOrDefault(v => v != null);
    }
}

namespace Android.Views.Animations
{
    public enum Dimension { Absolute, RelativeToSelf, RelativeToParent }
    public class LinearInterpolator : Java.Lang.Object { }

    public class Animation : Java.Lang.Object
    {
        public LinearInterpolator Interpolator { get; set; }
        public int RepeatCount { get; set; }
        public long Duration { get; set; }
        public void Start() { }
    }

    public class RotateAnimation : Animation
    {
        public RotateAnimation(float fromDegrees, float toDegrees, Dimension pivotXType, float pivotXValue, Dimension pivotYType, float pivotYValue) { }
    }
}

namespace Android.Widget
{
    public class LinearLayout : ViewGroup { }

    public class ImageView : View
    {
        public Animation Animation { get; set; }
    }

    public class TextView : View
    {
        public TextView(Context context) : base(context) { }
        public string Text { get; set; }
    }

    public class Button : TextView
    {
        public Button(Context context) : base(context) { }
        public event EventHandler Click;
        public bool PerformClick() { Click?.Invoke(this, EventArgs.Empty); return true; }
    }

    public class VideoView : View
    {
        Android.Net.Uri uri;
        public VideoView(Context context) : base(context) { }
        public void SetVideoURI(Android.Net.Uri uri) => this.uri = uri;
        public void Start() => Emulator.Show("video playing: " + uri);
    }
}

namespace Android.Support.V7.Widget
{
    public class Toolbar : Android.Views.ViewGroup
    {
        public string Title { get; set; }
    }
}
