/*
 * Exposes methods that JavaScript in an Android WebView can call to drive the Xamarin.Forms app.
 * Page scripts can show or hide a progress HUD, reveal the hosting CookieWebView, open exams,
 * navigate or pop pages, log errors, open external links and change screen orientation. Each
 * instance keeps the Forms view and the native WebView it was built for, and its methods read or
 * change Session state or the current MainPage. Bridge calls arrive off the UI thread, so most UI
 * work is posted with Device.BeginInvokeOnMainThread, and anything outside those posts runs on the
 * calling thread.
 */
using System;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Webkit;
using IxdeFen.CustomControls;
using IxdeFen.Droid.CustomRenderer;
using IxdeFen.Utils.Dependencies;
using IxdeFen.Utils.Types;
using IxdeFen.ViewPages.Common;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;


namespace IxdeFen.Droid.CustomRenderer
{
    /// <summary>
    /// Deriving from Java.Lang.Object gives the instance a Java peer. Each method marked
    /// JavascriptInterface and Export can then be called from script by its exact lowercase-first
    /// name.
    /// </summary>
    public class ContentSystemJavascriptInterface : Java.Lang.Object
    {
        readonly CookieWebView _cookieWebView;
        readonly Android.Webkit.WebView _control;
        int serverErrorCounter;
        [Android.Webkit.JavascriptInterface]
        [Java.Interop.Export()]
        public void continueAdes()
        {
            // Loading the dashboard changes pages, so it is posted to the main thread.
            Device.BeginInvokeOnMainThread(() => Session.LoadStudentDashboardPage());
        }
        /// <summary>
        /// Both views are kept for later calls: the Forms view for its flags and URL, and the
        /// native WebView for the activity context that videoIsFullscreen needs.
        /// </summary>
        internal ContentSystemJavascriptInterface(
   CookieWebView  cookieWebView  ,Android.Webkit.WebView webView)
        {
            _cookieWebView = cookieWebView;
            _control = webView;
        }

        [Android.Webkit.JavascriptInterface]
        [Java.Interop.Export()]
        public async void ebaPortal(string token)
        {
            // The token is stored in Session before the login is posted, so it is already set when
            // the posted EBALogin call runs.
            Session.EBAToken = token;
            Device.BeginInvokeOnMainThread(()=> {
                Session.Client.EBALogin();
            });
        }

        [Android.Webkit.JavascriptInterface]
        [Java.Interop.Export()]
        public void showPreloader()
        {
            DependencyService.Get<IProgressHUD>().Dismiss();
            DependencyService.Get<IProgressHUD>().ShowMessage();
        }
        
        [Android.Webkit.JavascriptInterface]
        [Java.Interop.Export()]
        public void hidePreloader()
        {
            DependencyService.Get<IProgressHUD>().Dismiss();
        }
       
        [Android.Webkit.JavascriptInterface]
        [Java.Interop.Export()]
        public void pageLoadComplete()
        {
            // Visibility is a Forms property, so it is posted to the main thread, while the HUD is
            // dismissed straight from the bridge thread.
            Device.BeginInvokeOnMainThread(() => _cookieWebView.IsVisible = true);
            DependencyService.Get<IProgressHUD>().Dismiss();
        }

        [Android.Webkit.JavascriptInterface]
        [Java.Interop.Export()]
        public async void openExam(string id)
        {

            // Both flags are set on the bridge thread right away, before the posted GetExam call
            // runs on the main thread.
            _cookieWebView.IsExamOpened = true;
            DependencyService.Get<IProgressHUD>().ShowMessage();
            Device.BeginInvokeOnMainThread(() => {
                Session.Client.GetExam(id, false);
            });
            _cookieWebView.IsDisappear = false;
        }

        [Android.Webkit.JavascriptInterface]
        [Java.Interop.Export()]
        public void closeAppPage()
        {
            Device.BeginInvokeOnMainThread(() => {
               // Replacing MainPage throws away the whole current page tree, including the
               // master-detail navigation stack.
               Xamarin.Forms.Application.Current.MainPage = new MainPage(typeof(MainMenuPage));
            });
        }

        [Android.Webkit.JavascriptInterface]
        [Java.Interop.Export()]
        public void closePage()
        {            
            // The casts run on the bridge thread before anything is posted. If MainPage is not a
            // MasterDetailPage with a NavigationPage detail, they throw there and nothing is
            // popped.
            var masterDetailPage = (MasterDetailPage)Xamarin.Forms.Application.Current.MainPage;
            var navPage = (NavigationPage)masterDetailPage.Detail;
            Device.BeginInvokeOnMainThread(async () => {
                await navPage.PopAsync();
            });
        }

        [Android.Webkit.JavascriptInterface]
        [Java.Interop.Export()]
        public void systemError()
        {
            var masterDetailPage = (MasterDetailPage)Xamarin.Forms.Application.Current.MainPage;
            var navPage = (NavigationPage)masterDetailPage.Detail;
            Device.BeginInvokeOnMainThread(async () => {
                await navPage.PopAsync();
            });

            // Builds one '@'-separated record: URL, user and school ids, a fixed statusCode of
            // 200, page name, message and local time. A null Session.CurrentUser would throw here.
            GasConnect.Track_App_Exception(_cookieWebView.NavigateUrl + "@userid=" + Session.CurrentUser.UserId + "@schoolid=" + Session.CurrentUser.SchoolID + "@statusCode=200@page=" + Session.CurrentPageName + "@exceptionMessage=systemError" + "@time=" + DateTime.Now.ToString() + "@", true);

        }

        [Android.Webkit.JavascriptInterface]
        [Java.Interop.Export()]
        public void serverError()
        {
            var masterDetailPage = (MasterDetailPage)Xamarin.Forms.Application.Current.MainPage;
            var navPage = (NavigationPage)masterDetailPage.Detail;
            Device.BeginInvokeOnMainThread(async () => {
                await navPage.PopAsync();
            });

            // Same record as systemError, except the exceptionMessage is serverError.
            GasConnect.Track_App_Exception(_cookieWebView.NavigateUrl + "@userid=" + Session.CurrentUser.UserId + "@schoolid=" + Session.CurrentUser.SchoolID + "@statusCode=200@page=" + Session.CurrentPageName + "@exceptionMessage=serverError" + "@time=" + DateTime.Now.ToString() + "@", true);


        }

        [Android.Webkit.JavascriptInterface]
        [Java.Interop.Export()]
        public void killAppPage()
        {
            // Exit is called directly on the bridge thread, not posted to the main thread.
            Session.Client.Exit(false);
        }

        [Android.Webkit.JavascriptInterface]
        [Java.Interop.Export()]
        public void openLink(string link)
        {
            // new Uri throws for a null, relative or malformed link, so only absolute URIs open.
            Device.OpenUri(new Uri(link));
        }

        [Android.Webkit.JavascriptInterface]
        [Java.Interop.Export()]
        public void videoState(string state)
        {
        }

        [Android.Webkit.JavascriptInterface]
        [Java.Interop.Export()]
        public void showToastMessage(string message)
        {

            Device.BeginInvokeOnMainThread(() =>
            {
                DependencyService.Get<IProgressHUD>().ToastMessage(message);
            });
        }

        [Android.Webkit.JavascriptInterface]
        [Java.Interop.Export()]
        public void showFeedbackPage()
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                // The feedback page becomes the new Detail inside a styled NavigationPage. The
                // 'as' cast gives null, and the assignment then throws, if MainPage is not a
                // MasterDetailPage.
                NavigationPage loginPage = new NavigationPage(new UserFeedbackPage(true))
                {
                    BarBackgroundColor = Color.FromHex("19314D"),
                    BarTextColor = Color.White,
                };
                (Xamarin.Forms.Application.Current.MainPage as MasterDetailPage).Detail = loginPage;         
            });
        }

        [Android.Webkit.JavascriptInterface]
        [Java.Interop.Export()]
        public void videoIsFullscreen(string isFullscreen)
        {
            // The comparison is exact and case-sensitive. Only "true" unlocks orientation; "True",
            // null or any other value forces portrait.
            if (isFullscreen == "true")
            {
                (_control.Context as FormsAppCompatActivity).RequestedOrientation = ScreenOrientation.Unspecified;
            }
            else
            {
                 (_control.Context as FormsAppCompatActivity).RequestedOrientation = ScreenOrientation.Portrait;
            }
        }
    }
}
