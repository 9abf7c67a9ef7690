// Stand-in for Android.Webkit: a web view that prints what it loads and runs; the page's side
// (following a link, calling the JavaScript bridge) is driven by the host.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Android.Content;
using Android.Runtime;

namespace Android.Webkit
{
    public enum CacheModes { Default = -1, NoCache = 2 }
    public enum ClientError { Unknown = -1 }
    public interface IValueCallback { }

    [AttributeUsage(AttributeTargets.Method)]
    public class JavascriptInterfaceAttribute : Attribute { }

    public class WebViewClient : Java.Lang.Object
    {
        public virtual void OnPageFinished(WebView view, string url) { }
        public virtual bool ShouldOverrideUrlLoading(WebView view, string url) => false;
        public virtual void OnReceivedError(WebView view, [GeneratedEnum] ClientError errorCode, string description, string failingUrl) { }
    }

    public class WebChromeClient : Java.Lang.Object { }

    public class WebSettings : Java.Lang.Object
    {
        public enum PluginState { On, OnDemand, Off }
        public bool JavaScriptEnabled { get; set; }
        public bool AllowContentAccess { get; set; }
        public string UserAgentString { get; set; } = "Mozilla/5.0 (Linux; Android 9) AppleWebKit/537.36 Mobile Safari/537.36";
        public CacheModes CacheMode { get; set; }
        public void SetPluginState(PluginState state) { }
    }

    public class CookieManager : Java.Lang.Object
    {
        public static CookieManager Instance { get; } = new CookieManager();
        public void SetAcceptCookie(bool accept) { }
        public void RemoveAllCookie() => Emulator.Show("cookies removed");
        public void SetCookie(string url, string value) => Emulator.Show($"cookie set: {url} {value}");
    }

    public class WebView : Android.Views.ViewGroup
    {
        readonly Dictionary<string, Java.Lang.Object> interfaces = new Dictionary<string, Java.Lang.Object>();
        WebViewClient client;

        public WebView(Context context) : base(context) { }

        public WebSettings Settings { get; } = new WebSettings();
        public string Url { get; private set; }

        public void SetWebViewClient(WebViewClient client) => this.client = client;
        public void SetWebChromeClient(WebChromeClient client) { }
        public void AddJavascriptInterface(Java.Lang.Object obj, string name) => interfaces[name] = obj;
        /// <summary>
        /// Only prints the script: nothing runs and resultCallback is never called, unlike Android,
        /// which runs it and calls back with the result.
        /// </summary>
        public void EvaluateJavascript(string script, IValueCallback resultCallback) => Emulator.Show("JavaScript evaluated: " + script);
        public void StopLoading() { }
        public void Destroy() => Emulator.Show("web view destroyed: " + Url);

        public void LoadUrl(string url)
        {
            // javascript: URLs are printed, not run, and leave Url as it was.
            if (url.StartsWith("javascript:"))
            {
                Emulator.Show("JavaScript URL loaded: " + url);
                return;
            }
            Url = url;
            Emulator.Show("URL loaded: " + url);
            // OnPageFinished comes at once, inside LoadUrl, whereas Android loads the page
            // asynchronously and calls it later.
            client?.OnPageFinished(this, url);
        }

        /// <summary>The page follows a link: it loads unless the client takes it over.</summary>
        public void FollowLink(string url)
        {
            if (!(client?.ShouldOverrideUrlLoading(this, url) ?? false))
                LoadUrl(url);
        }

        /// <summary>The page's JavaScript calls, on the bridge's thread, a method of an object added with AddJavascriptInterface; only marked methods are reachable.</summary>
        public void CallJavascriptInterface(string name, string method, params string[] args)
        {
            var target = interfaces[name];
            var found = target.GetType().GetMethods().SingleOrDefault(m => m.Name == method && m.GetCustomAttribute<JavascriptInterfaceAttribute>() != null)
                ?? throw new MissingMethodException(name, method);
            MainThread.RunOffMainThread(() => found.Invoke(target, found.GetParameters().Select((p, i) => (object)args.ElementAtOrDefault(i)).ToArray()));
        }
    }
}
