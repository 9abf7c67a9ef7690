/*
 * Holds the app's state in static Session properties and talks to the server through Client. A
 * login posts the stored EBA token to ServerUrl/login, reads the user from the reply, marks the
 * session as logged on and rebuilds the main page so the menu opens the logged-on URL. GetExam
 * pushes an exam page onto the current navigation stack and keeps its web view in Session. Exit
 * optionally clears the login state, then quits. AppSettings.ServerUrl must be set before any of
 * these run, since every server URL is built from it.
 */
using System;
using System.Net.Http;
using System.Net.Http.Json;
using System.Text.Json;
using EBA.Service.DTO;
using IxdeFen.CustomControls;
using IxdeFen.Utils.Dependencies;
using IxdeFen.Utils.Types.Constants;
using IxdeFen.ViewPages.Common;
using Xamarin.Forms;

namespace EBA.Service.DTO
{
    public class User
    {
        public string UserId { get; set; }
        public string SchoolID { get; set; }
    }
}

namespace IxdeFen.Utils.Types.Constants
{
    public static class AppSettings
    {
        /// <summary>The app's server; the host sets it.</summary>
        public static string ServerUrl { get; set; }
        public const string LoginPageUrl = "https://giris.eba.gov.tr/EBA_GIRIS/adestek.jsp";
    }
}

namespace IxdeFen.Utils.Types
{
    public static class Global
    {
        /// <summary>The push token.</summary>
        public static string Token { get; set; }
    }

    public class BaseEventArgs : EventArgs { }

    public static class GasConnect
    {
        /// <summary>
        /// IGAService is resolved on each call; if no implementation is registered, Get returns
        /// null and this call throws NullReferenceException.
        /// </summary>
        public static void Track_App_Exception(string message, bool isFatal) =>
            DependencyService.Get<IGAService>().Track_App_Exception(message, isFatal);
    }

    public class Session
    {
        public Session()
        {
            Client = new Client();
        }

        public static Client Client { get; private set; }
        public static string EBAToken { get; set; }
        public static string BridgeUrl { get; set; }
        public static string QrCode { get; set; }
        public static string VersionNumber { get; set; }
        public static string HighLightNotificationId { get; set; }
        public static string ActivityCase { get; private set; }
        public static string CurrentPageName { get; set; }
        public static bool AndroidVersionIsKitKat { get; set; }
        public static bool IsLogon { get; set; }
        public static User CurrentUser { get; set; }
        public static CookieWebView CookieWebView { get; set; }
        public static int GoogleAnalyticsPeriodicTime { get; set; } = 30;

        /// <summary>
        /// These three record the activity's latest lifecycle step as text in ActivityCase.
        /// </summary>
        public static void ActivityResumed() => ActivityCase = "Resumed";
        public static void ActivityPaused() => ActivityCase = "Paused";
        public static void ActivityDestroyed() => ActivityCase = "Destroyed";

        public static void LoadStudentDashboardPage() =>
            Application.Current.MainPage = new MainPage(typeof(MainMenuPage));
    }

    public class Client
    {
        /// <summary>
        /// One HttpClient is shared by all Client instances for their whole lifetime.
        /// </summary>
        static readonly HttpClient http = new HttpClient();

        public void EBALogin()
        {
            try
            {
                // Send blocks the calling thread until the reply arrives. EnsureSuccessStatusCode
                // turns a non-success status into HttpRequestException, which lands in the catch
                // below just as a network failure does.
                var response = http.Send(new HttpRequestMessage(HttpMethod.Post, AppSettings.ServerUrl + "/login")
                {
                    Content = JsonContent.Create(new { token = Session.EBAToken })
                }).EnsureSuccessStatusCode();
                // Web defaults match JSON names without regard to case, so a body {"userId":"7"}
                // fills UserId. A body that is not valid JSON throws JsonException, which the
                // catch below does not take.
                Session.CurrentUser = JsonSerializer.Deserialize<User>(response.Content.ReadAsStream(), new JsonSerializerOptions(JsonSerializerDefaults.Web));
                Session.IsLogon = true;
                // This must run after IsLogon is set, because the new MainMenuPage picks its URL
                // from IsLogon when it is constructed.
                Session.LoadStudentDashboardPage();
            }
            catch (HttpRequestException)
            {
                Session.IsLogon = false;
                DependencyService.Get<IProgressHUD>().ErrorMessage("Giriş yapılamadı.");
            }
        }

        public void GetExam(string id, bool fromQrCode)
        {
            if (fromQrCode)
                Session.QrCode = null;
            // The id is escaped as a single path segment, so "a b/c" becomes "a%20b%2Fc".
            var page = new WebContentPage("Ödev", AppSettings.ServerUrl + "/exam/" + Uri.EscapeDataString(id));
            // Storing the web view here lets other code reach the exam's view through Session.
            Session.CookieWebView = page.WebView;
            ((NavigationPage)((MasterDetailPage)Application.Current.MainPage).Detail).PushAsync(page);
        }

        public void Exit(bool logOut)
        {
            if (logOut)
            {
                Session.EBAToken = null;
                Session.CurrentUser = null;
                Session.IsLogon = false;
            }
            // Quit runs whether or not the login state was cleared.
            Application.Current.Quit();
        }

        /// <summary>
        /// Only title and message are used, joined as "title: message"; the other arguments never
        /// reach the toast.
        /// </summary>
        public void ShowNotificationMessage(string title, string message, string notificationType, string resourceId, string link) =>
            DependencyService.Get<IProgressHUD>().ToastMessage(title + ": " + message);
    }
}
