using System;
using System.Net;
using System.Net.Http;
using Android;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Gms.Common;
using Android.OS;
using Android.Runtime;
using Android.Support.V7.Widget;
using Android.Util;
using Android.Views;
using Android.Widget;
using CarouselView.FormsPlugin.Android;
using EBA.Service.DTO;
using Plugin.CurrentActivity;
using Plugin.Permissions;
using Refractored.XamForms.PullToRefresh.Droid;
using Rg.Plugins.Popup;
using IxdeFen.Droid.CustomRenderer;
using IxdeFen.Droid.Dependencies;
using IxdeFen.Droid.Dependencies.AndroidUtils;
using static IxdeFen.Droid.GAServiceAndroid;
using IxdeFen.Utils;
using IxdeFen.Utils.Dependencies;
using IxdeFen.Utils.Types;
using IxdeFen.Utils.Types.Constants;
using TinyAccountManager.Droid;
using Websockets.Droid;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using AndroidApp = Android.App.Application;

namespace IxdeFen.Droid
{
    [Activity(Theme = "@style/MyTheme", Label = "EBA Akademik Destek", MainLauncher = true, ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize, AlwaysRetainTaskState = true, LaunchMode = LaunchMode.SingleTop)]
    [IntentFilter(new[] { Intent.ActionView }, Categories = new[] { Intent.CategoryDefault, Intent.CategoryBrowsable }, DataScheme = "ebaAkademikDestek")]
    public class MainActivity : FormsAppCompatActivity
    {
        const int RequestLocationId = 0;
        readonly string[] PermissionsCamera =
        {
            Manifest.Permission.Camera
        };

        public static string GetAccesToken()
        {
            return Global.Token;
        }

        protected override void OnCreate(Bundle bundle)
        {

            base.OnCreate(bundle);
            // The tab bar and toolbar layouts are assigned before LoadApplication builds the Forms
            // chrome; OnBackPressed later finds that toolbar by its formstoolbar id.
            TabLayoutResource = Resource.Layout.Tabbar;
            ToolbarResource = Resource.Layout.Toolbar;
            AndroidUtils.Context = this;
            // Unhandled exceptions anywhere in the app domain are routed to the handler below,
            // which reports the current page name and the stack trace.
            AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;
            var context = ApplicationContext;

            // Forms flags only take effect when set before Forms.Init, so this order must be kept.
            Xamarin.Forms.Forms.SetFlags("CollectionView_Experimental");
            Xamarin.Forms.Forms.Init(this, bundle);
           
            CarouselViewRenderer.Init();
            // The flag is true only for API level 19 exactly; both older and newer releases get
            // false.
            if (Build.VERSION.SdkInt == BuildVersionCodes.Kitkat)
            {
                Session.AndroidVersionIsKitKat = true;
            }
            else
            {
                Session.AndroidVersionIsKitKat = false;
            }
            ZXing.Net.Mobile.Forms.Android.Platform.Init();

            Popup.Init(this, bundle);
            OxyPlot.Xamarin.Forms.Platform.Android.PlotViewRenderer.Init();
            RoundedBoxViewRenderer.Init();
            PullToRefreshLayoutRenderer.Init();
            AccountManager.Initialize();
            GAService.GetGASInstance().Initialize_NativeGAS(this);
            // A failure to link the websocket layer is swallowed so that startup continues.
            try
            {
                WebsocketConnection.Link();
            }
            catch (Exception)
            {

            }
            CrossCurrentActivity.Current.Init(this, bundle);
            // If no client exists yet, a Session is created first, then the launch URL is stored
            // on it.
            var bridgeUrl = Intent.GetStringExtra("bridgeUrl");
            if (bridgeUrl != null)
            {
                if (Session.Client == null)
                    new Session();
                Session.BridgeUrl = bridgeUrl;
            }
            // The QR payload is only stored here; OnResume uses it to open an exam once a client
            // exists and the user is logged on.
            var qrCode = Intent.GetStringExtra("qrcode");
            if (qrCode != null)
            {
                new Session();
                Session.QrCode = qrCode;
            }

            // The extra is expected as key=value. Only the segment after the first '=' is kept,
            // and a value with no '=' throws and is logged. Decoding repeats until the text stops
            // changing, so "a%253D" becomes "a%3D", then "a=", and then stops.
            var mToken = Intent.GetStringExtra("mToken");
            if (mToken != null)
            {
                try
                {
                    var accessToken = WebUtility.UrlDecode(mToken.Split("=")[1]);
                    while (accessToken != WebUtility.UrlDecode(accessToken))
                        accessToken = WebUtility.UrlDecode(accessToken);

                    Session.EBAToken = accessToken;
                }
                catch (Exception)
                {
                    Log.Error("Error:", "Invalid mToken");
                }

            }
            // The installed package's version name is stored in the session.
            Session.VersionNumber = context.PackageManager.GetPackageInfo(context.PackageName, 0).VersionName;
            // The App is created only after every renderer, plugin and Session value above is set,
            // so its startup can read them.
            LoadApplication(new App());

            IsPlayServicesAvailable();

        }
        protected override void OnResume()
        {
            base.OnResume();
            // Session is told about each resume, pause and destroy, so it can track whether the
            // activity is in the foreground.
            Session.ActivityResumed();
            try
            {
                if (Session.Client != null)
                {
                    if (Session.QrCode != null)
                    {
                        // For "exam=42" the split gives ["exam","42"] and GetExam("42", true) is
                        // called. A payload with no '=' gives a single element and is ignored. Any
                        // exception from this path is swallowed.
                        string[] splittedQrCode = Session.QrCode.Split('=');
                        if (splittedQrCode.Length > 1)
                        {
                            if (Session.IsLogon)
                            {
                                Session.Client.GetExam(splittedQrCode[1], true);
                            }

                        }

                    }

                }


            }
            catch (Exception)
            {

            }

        }

        protected override void OnPause()
        {
            base.OnPause();
            Session.ActivityPaused();


        }
        protected override void OnDestroy()
        {
            base.OnDestroy();
            Session.ActivityDestroyed();

        }


        // Returns true only when Play Services reports Success. Any other code is passed to the
        // recoverable-error check, and the method returns false.
        public bool IsPlayServicesAvailable()
        {
            int resultCode = GoogleApiAvailability.Instance.IsGooglePlayServicesAvailable(this);
            if (resultCode != ConnectionResult.Success)
            {
                GooglePlayServicesUtil.IsUserRecoverableError(resultCode);
                return false;
            }
            else
                return true;

        }


        void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs args)
        {
            // The exception object is cast directly and sent to analytics as a single text that
            // joins the page name and the stack trace.
            Exception e = (Exception)args.ExceptionObject;
            GasConnect.Track_App_Exception("Page=" + Session.CurrentPageName + "@AndroidExceptionMessage=" + e.StackTrace, true);

        }
        void ebaSSOLogin(string data)
        {
            if (data != null && data.Contains("mToken"))
            {
                try
                {
                    string[] url = data.Replace("ebaAkademikDestek://?", "").Split('&');
                    if (url.Length > 0)
                    {
                        var accessToken = WebUtility.UrlDecode(url[0].Split("=")[1]);
                        while (accessToken != WebUtility.UrlDecode(accessToken))
                            accessToken = WebUtility.UrlDecode(accessToken);

                        Session.EBAToken = accessToken;

                        Session.Client.EBALogin();
                    }
                }
                catch (Exception)
                {
                    Log.Error("Error:", "Invalid mToken");
                }
            }
        }
        protected override void OnNewIntent(Intent intent)
        {
            base.OnNewIntent(intent);
            // Intent is replaced so that later reads see the newest launch data. With SingleTop, a
            // relaunch of the top instance arrives here and not in OnCreate.
            Intent = intent;
            // When the new intent lacks these extras, the earlier QR and bridge values are kept.
            Session.QrCode = intent?.GetStringExtra("qrcode") ?? Session.QrCode;
            Session.BridgeUrl = intent?.GetStringExtra("bridgeUrl") ?? Session.BridgeUrl;
            // The link's data string takes priority. The mToken extra is used only when there is
            // no data, and it must itself contain "mToken" to pass the check.
            ebaSSOLogin(intent?.DataString ?? intent?.GetStringExtra("mToken"));
        }
        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);

            // The id is removed from the intent after being read, then stored so the notification
            // can be highlighted.
            if (data != null && data.HasExtra("notificationId"))
            {
                var notificationId = data.GetStringExtra("notificationId");
                if (!string.IsNullOrEmpty(notificationId))
                {
                    data.RemoveExtra("notificationId");
                    Session.HighLightNotificationId = notificationId;
                }
            }
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            // On the page titled "Ödev", the up button drives the cookie web view's own back
            // navigation and consumes the event. Every other page falls through to the default
            // handling.
            if (item.ItemId == global::Android.Resource.Id.Home)
            {
                var main = Xamarin.Forms.Application.Current.MainPage as MasterDetailPage;
                if (main != null)
                {
                    var navpage = main.Detail as NavigationPage;
                    if (navpage != null)
                    {
                        var homepage = navpage.CurrentPage;
                        if (homepage.Title == "Ödev")
                        {
                            Session.CookieWebView.BackButtonPress();
                            return true;
                        }

                    }
                }

            }

            return base.OnOptionsItemSelected(item);
        }

        public override void OnBackPressed()
        {
            // Open popups get the back press first. When the toolbar shows the app's main title,
            // the task moves to the background and the activity is not finished. Any other title
            // goes back normally.
            if (!Popup.SendBackPressed())
            {
                try
                {
                    var toolbar = FindViewById<Android.Support.V7.Widget.Toolbar>(Resource.Id.formstoolbar);
                    if (toolbar.Title == "EBA Akademik Destek")
                    {
                        MoveTaskToBack(true);

                    }
                    else
                        base.OnBackPressed();


                }
                catch (Exception)
                {

                }

            }
        }

        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Android.Content.PM.Permission[] grantResults)
        {
            // Both the scanner and the permissions plugin receive the result, so whichever one
            // made the request can complete it.
            ZXing.Net.Mobile.Android.PermissionsHandler.OnRequestPermissionsResult(requestCode, permissions, grantResults);
            Plugin.Permissions.PermissionsImplementation.Current.OnRequestPermissionsResult(requestCode, permissions, grantResults);

            base.OnRequestPermissionsResult(requestCode, permissions, grantResults);

        }
    }
}
