// Stand-in for Xamarin.Forms.Platform.Android: Forms.Init gives the real Xamarin.Forms its platform services,
// and FormsAppCompatActivity shows Application.MainPage, following it as it changes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Support.V7.Widget;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms
{
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public class ExportRendererAttribute : HandlerAttribute
    {
        public ExportRendererAttribute(Type handler, Type target) : base(handler, target) { }
    }

    public static class Forms
    {
        public static Context Context { get; private set; }

        public static void SetFlags(params string[] flags) => Device.SetFlags(flags);

        public static void Init(Activity activity, Bundle bundle)
        {
            Context = activity;
            Device.PlatformServices = new Platform.Android.PlatformServices(activity);
            DependencyService.Register<ISystemResourcesProvider, Platform.Android.SystemResourcesProvider>();
            Registrar.RegisterAll(new[] { typeof(ExportRendererAttribute) });
        }
    }
}

namespace Xamarin.Forms.Platform.Android
{
    class SystemResourcesProvider : ISystemResourcesProvider
    {
        /// <summary>
        /// Gives an empty dictionary, so the Device.Styles keys find nothing; Xamarin.Forms on
        /// Android fills them with its system styles.
        /// </summary>
        public IResourceDictionary GetSystemResources() => new ResourceDictionary();
    }

    /// <summary>Main-thread calls run on the stand-in's main thread; the app's assemblies are those loaded.</summary>
    class PlatformServices : IPlatformServices
    {
        readonly Activity activity;

        public PlatformServices(Activity activity) { this.activity = activity; }

        public bool IsInvokeRequired => MainThread.IsInvokeRequired;
        /// <summary>
        /// Always Unspecified, where Xamarin.Forms on Android reports Light or Dark from the device
        /// settings.
        /// </summary>
        public OSAppTheme RequestedTheme => OSAppTheme.Unspecified;
        public string RuntimePlatform => Device.Android;
        public void BeginInvokeOnMainThread(Action action) => MainThread.Post(action);
        public System.Reflection.Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();
        public void OpenUriAction(Uri uri) => activity.StartActivity(new Intent(Intent.ActionView).SetData(global::Android.Net.Uri.Parse(uri.ToString())));
        public void QuitApplication() => activity.Finish();
        /// <summary>
        /// Every named size gives 14 here, whatever the size or element; Xamarin.Forms on Android
        /// gives different sizes for Micro, Small, Medium and Large.
        /// </summary>
        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes) => 14;
        public Color GetNamedColor(string name) => Color.Default;
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) => new SizeRequest();
        /// <summary>
        /// Tickers, hashes, streams, isolated storage and Device.StartTimer throw
        /// NotSupportedException here; Xamarin.Forms on Android provides them all.
        /// </summary>
        public Ticker CreateTicker() => throw new NotSupportedException();
        public string GetHash(string input) => throw new NotSupportedException();
        public string GetMD5Hash(string input) => throw new NotSupportedException();
        public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) => throw new NotSupportedException();
        public IIsolatedStorageFile GetUserStoreForApplication() => throw new NotSupportedException();

        public void StartTimer(TimeSpan interval, Func<bool> callback) => throw new NotSupportedException();
    }

    public class ElementChangedEventArgs<TElement> : EventArgs where TElement : Element
    {
        public ElementChangedEventArgs(TElement oldElement, TElement newElement)
        {
            OldElement = oldElement;
            NewElement = newElement;
        }

        public TElement OldElement { get; }
        public TElement NewElement { get; }
    }

    public class WebViewRenderer
    {
        public WebView Element { get; private set; }
        public global::Android.Webkit.WebView Control { get; private set; }

        /// <summary>Creates the native web view; the element's page loads once the renderer is set up, and the view follows its visibility.</summary>
        protected virtual void OnElementChanged(ElementChangedEventArgs<WebView> e)
        {
            Control ??= new global::Android.Webkit.WebView(Forms.Context);
        }

        public void SetElement(WebView element)
        {
            var old = Element;
            Element = element;
            OnElementChanged(new ElementChangedEventArgs<WebView>(old, element));
            element.PropertyChanged += (s, e) =>
            {
                if (e.PropertyName == VisualElement.IsVisibleProperty.PropertyName)
                    Control.Visibility = element.IsVisible ? global::Android.Views.ViewStates.Visible : global::Android.Views.ViewStates.Gone;
            };
            if (element.Source is UrlWebViewSource source)
                Control.LoadUrl(source.Url);
        }
    }

    public class FormsAppCompatActivity : Activity
    {
        readonly Dictionary<WebView, WebViewRenderer> renderers = new Dictionary<WebView, WebViewRenderer>();
        Application application;

        public int TabLayoutResource { get; set; }
        public int ToolbarResource { get; set; }
        public Page PageOnScreen { get; private set; }
        public global::Android.Webkit.WebView WebViewOnScreen { get; private set; }

        protected void LoadApplication(Application application)
        {
            this.application = application;
            SetContentView(ToolbarResource);
            application.PropertyChanged += (s, e) => Show();
            Show();
        }

        public override void OnBackPressed()
        {
            if (application?.MainPage?.SendBackButtonPressed() != true)
                base.OnBackPressed();
        }

        /// <summary>Finds the page on screen through the app's containers; a new one disappears the old and gets its renderers.</summary>
        void Show()
        {
            var page = application.MainPage;
            while (true)
            {
                page.PropertyChanged -= PageChanged;
                page.PropertyChanged += PageChanged;
                if (page is MasterDetailPage masterDetail) page = masterDetail.Detail;
                else if (page is NavigationPage navigation) page = navigation.CurrentPage;
                else break;
            }
            if (Content is Toolbar toolbar)
                toolbar.Title = page.Title;
            if (page == PageOnScreen)
                return;
            PageOnScreen?.SendDisappearing();
            PageOnScreen = page;
            page.SendAppearing();
            // Only WebView descendants of the page get a renderer, one per view kept in renderers;
            // Xamarin.Forms renders every element of the page.
            WebViewOnScreen = ((IElementController)page).Descendants().OfType<WebView>().Select(Render).ToList().FirstOrDefault(r => r != null)?.Control;
        }

        void PageChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e) => Show();

        WebViewRenderer Render(WebView view)
        {
            if (!renderers.TryGetValue(view, out var renderer) && Registrar.Registered.GetHandlerTypeForObject(view) is Type type)
            {
                renderers[view] = renderer = (WebViewRenderer)Activator.CreateInstance(type);
                renderer.SetElement(view);
            }
            return renderer;
        }
    }
}
