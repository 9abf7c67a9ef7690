// Stand-ins for AndHUD, ShortcutBadger and the Xamarin plug-ins that MainActivity starts.
// Renderer plug-ins only need their Init; the others keep what they are given.
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;

namespace AndroidHUD
{
    public enum MaskType { None = 1, Clear, Black }

    public class AndHUD
    {
        bool showing;

        public static AndHUD Shared { get; } = new AndHUD();

        /// <summary>
        /// The progress, mask and timeout are ignored: the line is printed and the HUD counts as
        /// showing until Dismiss, while AndHUD hides a HUD given a timeout once it passes.
        /// </summary>
        public void Show(Context context, string status = null, int progress = -1, MaskType maskType = MaskType.Black, TimeSpan? timeout = null) => Display("HUD shown: " + status);
        public void ShowError(Context context, string status = null, MaskType maskType = MaskType.Black, TimeSpan? timeout = null) => Display("HUD error shown: " + status);
        public void ShowToast(Context context, string status, MaskType maskType = MaskType.Black, TimeSpan? timeout = null) => Display("toast shown: " + status);

        public void Dismiss(Context context = null)
        {
            if (showing)
                Emulator.Show("HUD dismissed");
            showing = false;
        }

        void Display(string line)
        {
            showing = true;
            Emulator.Show(line);
        }
    }
}

namespace ME.Leolin.Shortcutbadger
{
    public static class ShortcutBadger
    {
        /// <summary>
        /// Prints the count and always returns true, whereas ShortcutBadger returns false when the
        /// launcher has no badge support.
        /// </summary>
        public static bool ApplyCount(Context context, int badgeCount)
        {
            Emulator.Show("badge count: " + badgeCount);
            return true;
        }

        public static bool RemoveCount(Context context) => ApplyCount(context, 0);
    }
}

namespace Rg.Plugins.Popup
{
    public static class Popup
    {
        public static void Init(Context context, Bundle bundle) { }

        /// <summary>This app opens no popup: the back key goes to the handler, and false says that no popup took it.</summary>
        public static bool SendBackPressed(Action backPressedHandler = null)
        {
            backPressedHandler?.Invoke();
            return false;
        }
    }
}

namespace Plugin.CurrentActivity
{
    public class CrossCurrentActivity
    {
        public static CrossCurrentActivity Current { get; } = new CrossCurrentActivity();
        public Activity Activity { get; set; }
        public void Init(Activity activity, Bundle bundle) => Activity = activity;
    }
}

namespace Plugin.Permissions
{
    public class PermissionsImplementation
    {
        public static PermissionsImplementation Current { get; } = new PermissionsImplementation();
        public Dictionary<string, Permission> Results { get; } = new Dictionary<string, Permission>();

        public void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults)
        {
            for (int i = 0; i < permissions.Length; i++)
                Results[permissions[i]] = grantResults[i];
        }
    }
}

namespace ZXing.Net.Mobile.Forms.Android
{
    public static class Platform { public static void Init() { } }
}

namespace ZXing.Net.Mobile.Android
{
    public static class PermissionsHandler
    {
        public static void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults) { }
    }
}

namespace CarouselView.FormsPlugin.Android
{
    public static class CarouselViewRenderer { public static void Init() { } }
}

namespace OxyPlot.Xamarin.Forms.Platform.Android
{
    public static class PlotViewRenderer { public static void Init() { } }
}

namespace Refractored.XamForms.PullToRefresh.Droid
{
    public static class PullToRefreshLayoutRenderer { public static void Init() { } }
}

namespace TinyAccountManager.Droid
{
    public static class AccountManager { public static void Initialize() { } }
}

namespace Websockets.Droid
{
    public static class WebsocketConnection { public static void Link() { } }
}
