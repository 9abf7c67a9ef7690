/*
 * Android renderer for CookieWebView. When an element attaches, it resets the cookie store, wires
 * the element's four events to native WebView actions, installs CookieWebViewClient and a
 * JavaScript bridge, and adjusts the settings. Script strings sent from shared code run through
 * EvaluateJavascript on KitKat and later, or through a javascript: URL on older versions. Teardown
 * is two-step: the first DestroyHandler call only marks the element IsDisappear, and a second call
 * unsubscribes the handlers and destroys the native view.
 */
using Android.OS;
using Android.Webkit;
using IxdeFen.CustomControls;
using IxdeFen.Droid.CustomRenderer;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(CookieWebView), typeof(CookieWebViewRenderer))]
namespace IxdeFen.Droid.CustomRenderer
{
    public class CookieWebViewRenderer : WebViewRenderer
    {
        /// <summary>
        /// Typed view of Element; it is null when no element is attached or the element is another
        /// WebView type.
        /// </summary>
        public IxdeFen.CustomControls.CookieWebView CookieWebView
        {
            get { return base.Element as IxdeFen.CustomControls.CookieWebView; }
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Xamarin.Forms.WebView> e)
        {
            base.OnElementChanged(e);
            // Setup happens only on attach. A detach, where NewElement is null, does nothing here,
            // so handlers are removed only through DestroyHandler.
            if (e.NewElement != null)
            {
                // Runs before any handler, client or bridge is attached to the native view.
                setCookie();

                CookieWebView.BackButtonPressed += CookieWebView_BackButtonPressed;
                CookieWebView.CallJsFunctionHandler += CookieWebView_CallJSFunctionHandler;
                CookieWebView.InjectJSHandler += CookieWebView_InjectJSHandler;
                CookieWebView.DestroyHandler += CookieWebView_DestroyHandler;

                // The client hides the element right away and makes it visible again in
                // OnPageFinished.
                Control.SetWebViewClient(new CookieWebViewClient(CookieWebView));
                Control.SetWebChromeClient(new WebChromeClient());

                // Page scripts see this bridge under the global name
                // ContentSystemJavascriptInterface; the bridge receives both the Forms element and
                // the native view.
                Control.AddJavascriptInterface(new ContentSystemJavascriptInterface(CookieWebView, Control), "ContentSystemJavascriptInterface");
                Control.Settings.JavaScriptEnabled = true;
                Control.Settings.SetPluginState(WebSettings.PluginState.On);
                Control.Settings.AllowContentAccess = true;
               
                // The marker is appended rather than replacing the agent string, so the platform's
                // default agent stays intact with one extra token at the end.
                Control.Settings.UserAgentString = Control.Settings.UserAgentString + " adesMobile";
                // NoCache makes every load go to the network instead of using cached responses.
                Control.Settings.CacheMode = CacheModes.NoCache;
            }

        }

        /// <summary>
        /// Clears every cookie held by the process-wide CookieManager, for all sites, then sets two
        /// cookies for the domain pattern.
        /// </summary>
        void setCookie()
        {
            var cookieManager = CookieManager.Instance;
            cookieManager.SetAcceptCookie(true);
            cookieManager.RemoveAllCookie();
            cookieManager.SetCookie(".eba.gov.tr", "firebase_token = " + "");
            cookieManager.SetCookie(".eba.gov.tr", "os_type = " + "android" );
        }

        /// <summary>
        /// Teardown keyed on IsDisappear. On the first call the flag is false, so it is only set.
        /// The next call unsubscribes all four handlers and stops, empties and destroys the native
        /// WebView. For example, the page disappears (call 1, flag set), then the page is left
        /// again (call 2, destroy).
        /// </summary>
        private void CookieWebView_DestroyHandler(object sender, Utils.Types.BaseEventArgs e)
        {
            try
            {
                var myWebview = sender as IxdeFen.CustomControls.CookieWebView;

                if (myWebview != null && myWebview.IsDisappear)
                {

                    CookieWebView.BackButtonPressed -= CookieWebView_BackButtonPressed;
                    CookieWebView.CallJsFunctionHandler -= CookieWebView_CallJSFunctionHandler;
                    CookieWebView.InjectJSHandler -= CookieWebView_InjectJSHandler;
                    CookieWebView.DestroyHandler -= CookieWebView_DestroyHandler;

                   
                    Control.StopLoading();
                    Control.RemoveAllViews();
                    Control.Destroy();

                }
                else
                {
                    var webView = sender as IxdeFen.CustomControls.CookieWebView;
                    if (webView != null)
                        webView.IsDisappear = true;
                }
            }
            catch (Exception ex)
            {
            }
        }

        private void CookieWebView_CallJSFunctionHandler(object sender, Utils.Types.BaseEventArgs e)
        {
            if(Control != null)
            {
                // The sender object carries the payload, not the event args. Its ToString is
                // inserted as-is between single quotes as the function argument, and a null sender
                // gives an empty argument.
                var action = "MobileCommunicationEvents('" + sender?.ToString() + "');";

                // EvaluateJavascript exists from KitKat on. Older versions load a javascript: URL
                // instead, which runs the script in the current page.
                if (Android.OS.Build.VERSION.SdkInt >= BuildVersionCodes.Kitkat)
                    Control.EvaluateJavascript(action, null);
                else
                    Control.LoadUrl("javascript:" + action);
            }
        }

        private void CookieWebView_InjectJSHandler(object sender, Utils.Types.BaseEventArgs e)
        {
            if (Control != null)
            {
                // Here the sender is expected to be the script text itself; a sender of any other
                // type becomes null.
                if (Android.OS.Build.VERSION.SdkInt >= BuildVersionCodes.Kitkat)
                    Control.EvaluateJavascript(sender as string, null);
                else
                    Control.LoadUrl("javascript:" + (sender as string));
            }
        }

        void CookieWebView_BackButtonPressed(object sender, Utils.Types.BaseEventArgs e)
        {
            try
            {
                // The page's closeExam event is raised only when the current detail page of the
                // master-detail navigation has the fixed title. If MainPage or Detail has a
                // different type, the casts throw and control goes to the catch.
                if (((NavigationPage)((MasterDetailPage)Xamarin.Forms.Application.Current.MainPage).Detail).CurrentPage.Title == "Ödev")
                {
                    if (Android.OS.Build.VERSION.SdkInt >= BuildVersionCodes.Kitkat)
                        Control.EvaluateJavascript("MobileCommunicationEvents('closeExam');", null);
                    else
                        Control.LoadUrl("javascript:MobileCommunicationEvents('closeExam');");
                }
            }
            catch(Exception ex)
            {
                // On an exception, this falls back to the same two-step IsDisappear teardown as
                // DestroyHandler, but it does not unsubscribe the event handlers.
                var myWebview = sender as IxdeFen.CustomControls.CookieWebView;

                if (myWebview != null)
                {
                    if(myWebview.IsDisappear)
                    {
                        if (this.Control != null)
                        {
                            Control.StopLoading();
                            Control.RemoveAllViews();
                            Control.Destroy();
                        }
                    }
                    else
                        myWebview.IsDisappear = true;
                }
            }
        }
    }
}
