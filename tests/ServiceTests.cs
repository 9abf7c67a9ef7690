/*
 * Checks the Android implementations that Xamarin.Forms DependencyService resolves for the shared
 * interfaces: video playback, app launching, badge, display and orientation, progress HUD, text
 * storage and analytics. The constructor calls Start, so every fact runs against a launched app.
 * Each fact asserts on returned values or on lines the emulator records.
 */
using System;
using Android.Content.PM;
using Android.Runtime;
using IxdeFen.Droid.Dependencies;
using IxdeFen.Utils.Dependencies;
using Xamarin.Forms;
using Xunit;

public class ServiceTests : AppTest
{
    public ServiceTests() => Start();

    [Fact]
    public void VideoPlaysInItsActivity()
    {
        DependencyService.Get<IVideoView>().PlayVideo("https://localhost/v.mp4", "Ders");
        Saw("activity started: VideoViewActivity SourceURL=https://localhost/v.mp4 Title=Ders");
        Saw("video playing: https://localhost/v.mp4");
    }

    [Fact]
    public void AppStarterOpensAnInstalledAppOrItsStorePage()
    {
        var starter = DependencyService.Get<IAppStarter>();
        // When the package is missing, the starter sends a store VIEW intent for it. Once the
        // package is listed as installed, the launch intent carries the loginParam extra.
        starter.StartApp("other.app", "p");
        Saw("intent sent: android.intent.action.VIEW market://details?id=other.app NewTask");
        PackageManager.Installed.Add("other.app");
        starter.StartApp("other.app", "p");
        Saw("intent sent: other.app NewTask loginParam=p");
        // OpenAppUpdate opens the store page of the app's own package.
        starter.OpenAppUpdate();
        Saw("intent sent: android.intent.action.VIEW market://details?id=ixdefen.droid");
    }

    [Fact]
    public void BadgeDisplayAndOrientation()
    {
        DependencyService.Get<IBadgeIcon>().SetBadge(3);
        DependencyService.Get<IBadgeIcon>().ClearBadge();
        Saw("badge count: 3");
        Saw("badge count: 0");
        Assert.Equal(new Size(411, 731), DependencyService.Get<IDeviceInfo>().DisplaySize());
        // Each forced orientation is expected to be read back through IDeviceOrientation.
        DependencyService.Get<IOrientationHandler>().ForceLandscape();
        Assert.Equal(DeviceOrientations.Landscape, DependencyService.Get<IDeviceOrientation>().GetOrientation());
        DependencyService.Get<IOrientationHandler>().ForcePortrait();
        Assert.Equal(DeviceOrientations.Portrait, DependencyService.Get<IDeviceOrientation>().GetOrientation());
    }

    [Fact]
    public void ProgressHudForms()
    {
        var hud = DependencyService.Get<IProgressHUD>();
        hud.ShowMessage();
        Saw("dialog shown: SolratroCustomProgressDialog");
        hud.ShowMessage("Yükleniyor");
        // A single Dismiss, after both the plain and the text form, is expected to close the
        // custom dialog and the HUD.
        hud.Dismiss();
        Saw("dialog dismissed: SolratroCustomProgressDialog");
        Saw("HUD dismissed");
        hud.ErrorMessage("Hata");
        hud.ToastMessage("Bilgi");
        hud.ShowMessageClearType("Bekleyin");
        Saw("HUD error shown: Hata");
        Saw("toast shown: Bilgi");
        Saw("HUD shown: Bekleyin");
    }

    [Fact]
    public void CancellableHudOffersCancelAfterItsDelay()
    {
        bool cancelled = false;
        // The first message, the cancel dialog and the follow-up text are all checked right after
        // the call. Clicking the dialog's button runs the callback and dismisses the dialog.
        DependencyService.Get<IProgressHUD>().ShowCancellableMessage("Yükleniyor", "Uzun sürdü", 10, "Vazgeç", () => cancelled = true);
        Saw("HUD shown: Yükleniyor");
        Saw("dialog shown: Vazgeç");
        Saw("HUD shown: Uzun sürdü");
        ((Android.Widget.Button)Android.App.Dialog.Showing.ContentView).PerformClick();
        Assert.True(cancelled);
        Saw("dialog dismissed");
    }

    [Fact]
    public void TextIsSavedAndLoaded()
    {
        var store = DependencyService.Get<ISaveAndLoad>();
        // Loading a name that was never saved returns an empty string.
        Assert.Equal("", store.LoadText("none"));
        store.SaveText("notes", "merhaba");
        Assert.Equal("merhaba", store.LoadText("notes"));
    }

    [Fact]
    public void AnalyticsSendsPageEventAndDimensionHits()
    {
        // The same checks run against the interface-resolved service and the concrete
        // GADependenciesAndroid. Clearing the lines on each pass keeps the first pass's hits from
        // satisfying the second.
        foreach (var analytics in new IGAService[] { DependencyService.Get<IGAService>(), DependencyService.Get<GADependenciesAndroid>() })
        {
            Emulator.Lines.Clear();
            analytics.Track_App_Page("Giris");
            analytics.Track_App_Event("Menu", "Open");
            // Event hits carry the fixed label AppEvent and the last tracked screen. The dimension
            // is sent on a screenview for that screen.
            analytics.Track_App_Dimension(2, "okul");
            Saw("analytics hit: screen=Giris, type=screenview");
            Saw("analytics hit: screen=Giris, type=event, category=Menu, action=Open, label=AppEvent");
            Saw("analytics hit: screen=Giris, type=screenview, dimension2=okul");
        }
    }
}
