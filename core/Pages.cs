/*
 * Builds the app's Xamarin.Forms UI. App makes sure a Session exists, shows a MainPage whose
 * navigation stack starts with the main menu, and logs in at once when a token is already stored.
 * Each shown page is a WebContentPage: it shows one URL in a CookieWebView, records its title in
 * Session.CurrentPageName when it appears and raises the view's destroy event when it disappears.
 * CookieWebView itself only raises events, and its subscribers do the work on the native view.
 */
using System;
using IxdeFen.CustomControls;
using IxdeFen.Utils.Types;
using IxdeFen.Utils.Types.Constants;
using IxdeFen.ViewPages.Common;
using Xamarin.Forms;

namespace IxdeFen.CustomControls
{
    public class CookieWebView : WebView
    {
        string navigateUrl;

        public string NavigateUrl
        {
            get => navigateUrl;
            // Setting the URL also sets Source, so the view loads the new address at once; the
            // string converts implicitly to a URL web view source.
            set => Source = navigateUrl = value;
        }

        public bool IsExamOpened { get; set; }

        /// <summary>True until the page opens an exam: a disappearance that finds it true destroys the native view.</summary>
        public bool IsDisappear { get; set; } = true;

        public event EventHandler<BaseEventArgs> BackButtonPressed;
        public event EventHandler<BaseEventArgs> CallJsFunctionHandler;
        public event EventHandler<BaseEventArgs> InjectJSHandler;
        public event EventHandler<BaseEventArgs> DestroyHandler;

        public void BackButtonPress() => BackButtonPressed?.Invoke(this, new BaseEventArgs());
        /// <summary>
        /// The sender is the function name itself, not this view, so a handler reads the name from
        /// sender; InjectJS below passes its script the same way.
        /// </summary>
        public void CallJsFunction(string name) => CallJsFunctionHandler?.Invoke(name, new BaseEventArgs());
        public void InjectJS(string script) => InjectJSHandler?.Invoke(script, new BaseEventArgs());
        public void Destroy() => DestroyHandler?.Invoke(this, new BaseEventArgs());
    }
}

namespace IxdeFen
{
    public class App : Application
    {
        public App()
        {
            // Session's constructor assigns the static Client, so the new instance exists only for
            // that side effect; an existing Client is kept.
            if (Session.Client == null)
                new Session();
            // MainPage is set before logging in because a successful login replaces it with a
            // fresh MainPage, and a failed login leaves this one showing.
            MainPage = new MainPage(typeof(MainMenuPage));
            if (Session.EBAToken != null)
                Session.Client.EBALogin();
        }
    }
}

namespace IxdeFen.ViewPages.Common
{
    public class MainPage : MasterDetailPage
    {
        public MainPage(Type pageType)
        {
            Master = new ContentPage { Title = "Menü" };
            Detail = new NavigationPage((Page)Activator.CreateInstance(pageType))
            {
                BarBackgroundColor = Color.FromHex("19314D"),
                BarTextColor = Color.White,
            };
        }
    }

    /// <summary>A page showing one web page, whose web view is destroyed when the page disappears.</summary>
    public class WebContentPage : ContentPage
    {
        public WebContentPage(string title, string url)
        {
            Title = title;
            Content = WebView = new CookieWebView { NavigateUrl = url };
        }

        public CookieWebView WebView { get; }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // This runs on every appearance, so after going back the page beneath is recorded as
            // current again.
            Session.CurrentPageName = Title;
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // This runs on every disappearance, including when another page is pushed on top of
            // this one.
            WebView.Destroy();
        }
    }

    public class MainMenuPage : WebContentPage
    {
        public MainMenuPage()
            : base("EBA Akademik Destek", !Session.IsLogon ? AppSettings.LoginPageUrl : Session.BridgeUrl ?? AppSettings.ServerUrl + "/")
        {
        }
    }

    public class UserFeedbackPage : WebContentPage
    {
        public UserFeedbackPage(bool isFromWeb) : base("Geri Bildirim", AppSettings.ServerUrl + "/feedback")
        {
            IsFromWeb = isFromWeb;
        }

        public bool IsFromWeb { get; }
    }
}
