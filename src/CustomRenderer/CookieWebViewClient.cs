/*
 * Android web client tied to one CookieWebView. It hides the Forms control when constructed and
 * shows it again when a page finishes loading, so the control stays hidden until the first load
 * completes. Navigation to any of a fixed set of site root addresses is redirected to a fixed
 * login page instead of being loaded.
 */
using Android.Webkit;
using IxdeFen.CustomControls;

namespace IxdeFen.Droid.CustomRenderer
{
    class CookieWebViewClient : WebViewClient
    {
        /// <summary>
        /// The Forms element whose IsVisible this client toggles; it is set once, in the
        /// constructor.
        /// </summary>
        readonly CookieWebView _cookieWebView;

        internal CookieWebViewClient(CookieWebView cookieWebView)
        {
            _cookieWebView = cookieWebView;
            cookieWebView.IsVisible = false;
        }

        #region implemented abstract members of WebViewClient

        public override void OnPageFinished(Android.Webkit.WebView view, string url)
        {
            _cookieWebView.IsVisible = true;
        }

        public override bool ShouldOverrideUrlLoading(Android.Webkit.WebView view, string url)
        {
            // Matching uses exact string equality. A root address with a path or query, or in a
            // scheme or slash form not listed here, falls through and loads normally. Returning
            // true tells the WebView this method has handled the navigation itself.
            if(url == "https://www.eba.gov.tr/" || url == "http://www.eba.gov.tr/" ||
               url == "www.eba.gov.tr" || url == "eba.gov.tr" ||
                url == "https://www.turkiye.gov.tr/" )
            {
                view.LoadUrl("https://giris.eba.gov.tr/EBA_GIRIS/adestek.jsp");
                return true;
            }
            else
                return false;
        }

        public override void OnReceivedError(Android.Webkit.WebView view, [Android.Runtime.GeneratedEnum] ClientError errorCode, string description, string failingUrl)
        {

        }

        #endregion
    }
}
