/*
 * Drives the Android app end to end through the shared test base. Each fact starts the main
 * activity with launch extras and feeds it scripted events: back, home, pause, resume, deep links,
 * bridge calls from JavaScript, pushes and SDK levels. It then checks the session, the page on
 * screen, the web view URL or the emulator's recorded lines.
 */
using System;
using System.Reflection;
using Android.Content.PM;
using IxdeFen.Droid;
using IxdeFen.Utils.Types;
using IxdeFen.Utils.Types.Constants;
using Plugin.Permissions;
using Xunit;

public class JobTests : AppTest
{
    [Fact]
    public void LaunchDecodesTheTokenLogsOnAndShowsTheBridgePage()
    {
        // The SDK level is set before Start so that the launch sees KitKat, which the
        // AndroidVersionIsKitKat assertion relies on.
        Android.OS.Build.VERSION.SdkInt = Android.OS.BuildVersionCodes.Kitkat;
        // The token's hyphen is percent-encoded twice (%252D becomes %2D, then -), and the session
        // is expected to hold it fully decoded as token-1001 with user 1001 logged on.
        Start("mToken=mToken=token%252D1001", "bridgeUrl=http://localhost/bridge");
        Assert.Equal("token-1001", Session.EBAToken);
        Assert.Equal("1001", Session.CurrentUser.UserId);
        Assert.Equal("1.0", Session.VersionNumber);
        Assert.True(Session.AndroidVersionIsKitKat);
        Assert.Equal("EBA Akademik Destek", Page);
        Assert.Equal("http://localhost/bridge", Host.Activity.WebViewOnScreen.Url);
    }

    [Fact]
    public void LaunchWithABadTokenOrNoneStaysOnTheLoginPage()
    {
        // An undecodable token leaves EBAToken null, and a launch with no extras stays logged off
        // on the configured login page.
        Start("mToken=garbage");
        Assert.Null(Session.EBAToken);
        Start();
        Assert.False(Session.IsLogon);
        Assert.Equal(AppSettings.LoginPageUrl, Host.Activity.WebViewOnScreen.Url);
    }

    [Fact]
    public void QrCodeOpensItsExamOnceWhenLoggedOn()
    {
        // Without a logon the QR code is not acted on and the main menu stays; the same code with
        // a token opens the exam page.
        Start("qrcode=exam=9");
        Assert.Equal("EBA Akademik Destek", Page);
        Start("mToken=mToken=token-1001", "qrcode=exam=9");
        Assert.Equal("Ödev", Page);
        // Back, pause and resume return to the main menu without reopening the exam, so the QR
        // code is used only once.
        Handle("back", "pause", "resume");
        Assert.Equal("EBA Akademik Destek", Page);
    }

    [Fact]
    public void DeepLinkWithTokenLogsOnAndOtherLinksAreIgnored()
    {
        Start();
        // A deep link without mToken changes nothing; one carrying it logs on even with extra
        // query parameters.
        Handle("open ebaAkademikDestek://?foo=1");
        Assert.False(Session.IsLogon);
        Handle("open ebaAkademikDestek://?mToken=token-1002&x=1");
        Assert.Equal("1002", Session.CurrentUser.UserId);
        Handle("pause");
        // A new intent delivered while paused replaces user 1002 with 1001, and its qrcode opens
        // the exam on resume.
        Host.Activity.PerformNewIntent(new Android.Content.Intent().PutExtra("mToken", "mToken=token-1001").PutExtra("qrcode", "exam=4"));
        Handle("resume");
        Assert.Equal("1001", Session.CurrentUser.UserId);
        Assert.Equal("Ödev", Page);
    }

    [Fact]
    public void WebLoginShowsTheDashboardOrTheError()
    {
        Start();
        // A rejected web login shows the HUD error and stays logged off; an accepted one loads the
        // server root with a trailing slash.
        Handle("js ebaPortal nobody");
        Assert.False(Session.IsLogon);
        Saw("HUD error shown: Giriş yapılamadı.");
        Handle("js ebaPortal token-1001");
        Assert.True(Session.IsLogon);
        Assert.Equal(AppSettings.ServerUrl + "/", Host.Activity.WebViewOnScreen.Url);
    }

    [Fact]
    public void BridgeOpensAndClosesPages()
    {
        Start("mToken=mToken=token-1001");
        Handle("js openExam 7");
        Assert.Equal("Ödev", Page);
        // Opening an exam keeps the main menu's web view alive, while closePage destroys the
        // exam's web view at /exam/7.
        NotSeen("web view destroyed: " + AppSettings.ServerUrl + "/");
        Handle("js closePage");
        Saw("web view destroyed: " + AppSettings.ServerUrl + "/exam/7");
        Handle("js showFeedbackPage");
        Assert.Equal("Geri Bildirim", Page);
        Handle("js closeAppPage");
        Assert.Equal("EBA Akademik Destek", Page);
        Handle("js openExam 8", "js continueAdes");
        Assert.Equal("EBA Akademik Destek", Page);
        // serverError reports an exception hit whose description joins the current URL with the
        // user and school ids, each after an @.
        Handle("js serverError");
        Saw("analytics hit: screen=, type=exception, description=" + AppSettings.ServerUrl + "/@userid=1001@schoolid=75001");
        Handle("js killAppPage");
        Saw("activity finished: MainActivity");
    }

    [Fact]
    public void BridgeShowsDeviceEffects()
    {
        Start();
        Handle("js showPreloader", "js hidePreloader");
        Saw("dialog shown: SolratroCustomProgressDialog");
        Saw("dialog dismissed: SolratroCustomProgressDialog");
        var page = (IxdeFen.ViewPages.Common.MainMenuPage)Host.Activity.PageOnScreen;
        // Hiding the web view first shows that pageLoadComplete is what makes it visible again.
        page.WebView.IsVisible = false;
        Handle("js pageLoadComplete");
        Assert.True(page.WebView.IsVisible);
        // Entering fullscreen video requests unspecified orientation, and leaving it requests
        // portrait.
        Handle("js showToastMessage Selam", "js openLink https://localhost/a", "js videoIsFullscreen true", "js videoIsFullscreen false");
        Saw("toast shown: Selam");
        Saw("intent sent: android.intent.action.VIEW https://localhost/a");
        Saw("orientation requested: Unspecified");
        Saw("orientation requested: Portrait");
        // Only handled bridge names are callable; an inherited method such as GetHashCode raises
        // MissingMethodException.
        Assert.Throws<MissingMethodException>(() => Handle("js GetHashCode"));
    }

    [Fact]
    public void WebViewSetsCookiesAndSendsThePortalHomeToLogin()
    {
        Start();
        var page = (IxdeFen.ViewPages.Common.MainMenuPage)Host.Activity.PageOnScreen;
        // The portal home address is sent to the login page instead of being loaded, while other
        // addresses load as given.
        Handle("link https://www.eba.gov.tr/");
        Saw("URL loaded: " + AppSettings.LoginPageUrl);
        NotSeen("URL loaded: https://www.eba.gov.tr/");
        Handle("link https://localhost/other");
        Saw("URL loaded: https://localhost/other");
        Assert.True(page.WebView.IsVisible);
        Assert.EndsWith(" adesMobile", Host.Activity.WebViewOnScreen.Settings.UserAgentString);
        Handle("js showFeedbackPage");
        // Opening the feedback page is expected to set the os_type cookie to android for the
        // .eba.gov.tr domain.
        Saw("cookie set: .eba.gov.tr os_type = android");
    }

    [Fact]
    public void NativeCallsReachThePageByEvaluationFromSdk19AndByUrlBelow()
    {
        Start();
        var page = (IxdeFen.ViewPages.Common.MainMenuPage)Host.Activity.PageOnScreen;
        // From SDK 19 calls are evaluated as JavaScript, and at 18 the same call is loaded as a
        // javascript: URL. In both cases CallJsFunction wraps the name in
        // MobileCommunicationEvents('...').
        Handle("sdk 19");
        page.WebView.CallJsFunction("refresh");
        page.WebView.InjectJS("a();");
        Saw("JavaScript evaluated: MobileCommunicationEvents('refresh');");
        Saw("JavaScript evaluated: a();");
        Handle("sdk 18");
        page.WebView.CallJsFunction("refresh");
        Saw("JavaScript URL loaded: javascript:MobileCommunicationEvents('refresh');");
    }

    [Fact]
    public void OpenerWebViewIsDestroyedOnItsSecondDisappearance()
    {
        Start("mToken=mToken=token-1001");
        // Opening the exam hides the main menu's web view for the first time and leaves it alive;
        // closeAppPage hides it a second time and destroys it.
        Handle("js openExam 3", "back");
        NotSeen("web view destroyed: " + AppSettings.ServerUrl + "/");
        Handle("js closeAppPage");
        Saw("web view destroyed: " + AppSettings.ServerUrl + "/");
    }

    [Fact]
    public void HomeAndBackOnTheExamPageCloseTheExam()
    {
        Start("mToken=mToken=token-1001");
        // Home before any exam sends no closeExam, while home on the exam page sends it, so the
        // count is exactly 1.
        Handle("home", "js openExam 5", "home");
        Assert.Equal(1, Count("JavaScript evaluated: MobileCommunicationEvents('closeExam');"));
        // The first back leaves the exam for the main menu; only a back from the main menu moves
        // the activity to the background.
        Handle("back");
        Assert.Equal("EBA Akademik Destek", Page);
        NotSeen("moved to back: MainActivity");
        Handle("back");
        Saw("moved to back: MainActivity");
    }

    [Fact]
    public void PushShowsInAppOrSystemNotificationByActivityState()
    {
        Start();
        // While the activity runs, a push shows only a toast. Paused on SDK 25, it also posts a
        // system notification. On SDK 26 after destroy, it posts on a notification channel and
        // shows no toast.
        Handle("push message=A");
        Saw("toast shown: EBA Akademik Destek: A");
        Handle("sdk 25", "pause", "push message=B");
        Saw("notification posted: EBA Akademik Destek: B");
        Saw("toast shown: EBA Akademik Destek: B");
        Handle("sdk 26", "destroy", "push message=C");
        Saw("notification posted: EBA Akademik Destek: C (channel ");
        NotSeen("toast shown: EBA Akademik Destek: C");
        // A new push token becomes the value returned by the IAccesTokenLoad dependency.
        Handle("token t-55");
        Assert.Equal("t-55", Xamarin.Forms.DependencyService.Get<IxdeFen.Utils.Dependencies.IAccesTokenLoad>().GetAccessToken());
    }

    [Fact]
    public void ResultExceptionAndPermissionsAreHandedOn()
    {
        Start();
        Handle("result notificationId=12");
        Assert.Equal("12", Session.HighLightNotificationId);
        // The private unhandled-exception handler is invoked by reflection with a null sender. It
        // reports a fatal exception hit naming the current page.
        typeof(MainActivity).GetMethod("CurrentDomain_UnhandledException", BindingFlags.NonPublic | BindingFlags.Instance)
            .Invoke(Host.Activity, new object[] { null, new UnhandledExceptionEventArgs(new Exception(), true) });
        Saw("analytics hit: screen=, type=exception, description=Page=EBA Akademik Destek@AndroidExceptionMessage=, fatal=True");
        // Permission results are handed to the permissions plugin, which records the camera as
        // granted.
        Host.Activity.OnRequestPermissionsResult(1, new[] { Android.Manifest.Permission.Camera }, new[] { Permission.Granted });
        Assert.Equal(Permission.Granted, PermissionsImplementation.Current.Results[Android.Manifest.Permission.Camera]);
    }
}
