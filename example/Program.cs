// The start: plays the Android host. It starts the server replacement, launches the app's launcher activity
// with the extras given as key=value arguments, then feeds it the host's events read from standard input.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Firebase.Iid;
using Firebase.Messaging;
using IxdeFen.Droid;
using IxdeFen.Droid.Dependencies.PushNotification;
using IxdeFen.Server;
using IxdeFen.Utils.Types.Constants;
using Xamarin.Forms.Platform.Android;

/// <summary>
/// Keeps the launched activity in Activity so that each later event acts on it. Launch must run
/// before Handle, which dereferences Activity for most commands. Main launches first, then handles
/// one input line at a time. It catches each failure so a bad line does not end the loop. After
/// launching and after every line it prints the title of the page on screen.
/// </summary>
public static class Host
{
    static AppServer server;

    public static FormsAppCompatActivity Activity { get; private set; }

    /// <summary>Starts the server replacement, then creates and resumes the activity marked as launcher.</summary>
    public static void Launch(params string[] extras)
    {
        // ??= starts the server only on the first launch; later launches reuse it and its URL.
        server ??= AppServer.Start(Path.Combine(AppContext.BaseDirectory, "users.csv"));
        // ServerUrl is set before the activity is created, since the app builds its first page's
        // URL from it.
        AppSettings.ServerUrl = server.Url;
        // Single throws unless exactly one type in the app's assembly is marked MainLauncher.
        var launcher = typeof(MainActivity).Assembly.GetTypes().Single(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);
        var intent = new Intent(Application.Context, launcher).AddFlags(ActivityFlags.NewTask);
        // Splitting with a limit of 2 keeps any later '=' in the value, so "url=a=b" gives key
        // "url" and value "a=b". An argument with no '=' has no second element, and extra[1]
        // throws.
        foreach (var extra in extras.Select(e => e.Split('=', 2)))
            intent.PutExtra(extra[0], extra[1]);
        // Launch runs only the activity's creation, so the resume that a device would perform next
        // is done on the following line.
        Activity = (FormsAppCompatActivity)Android.App.Activity.Launch(intent);
        Activity.PerformResume();
    }

    public static void Handle(string line)
    {
        // Runs of spaces count as one separator. An empty line gives no words and falls through to
        // the default usage text.
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        string arg = words.ElementAtOrDefault(1);
        switch (words.FirstOrDefault())
        {
            // The third word onward is joined into one argument, so "js submit 1 2" calls submit
            // with "1 2".
            case "js": Activity.WebViewOnScreen.CallJavascriptInterface("ContentSystemJavascriptInterface", arg, string.Join(' ', words.Skip(2))); break;
            case "link": Activity.WebViewOnScreen.FollowLink(arg); break;
            case "open": Open(Android.Net.Uri.Parse(arg)); break;
            // Each later word must be a key=value pair. A repeated key makes ToDictionary throw,
            // and a word without '=' throws on w[1].
            case "push": new FCMService().OnMessageReceived(new RemoteMessage(words.Skip(1).Select(w => w.Split('=', 2)).ToDictionary(w => w[0], w => w[1]))); break;
            case "token":
                // The token is stored where the Firebase instance reports it before the refresh
                // callback runs, so the callback reads the new value.
                FirebaseInstanceId.Instance.Token = arg;
                new FirebaseIDInstance().OnTokenRefresh();
                break;
            case "back": Activity.OnBackPressed(); break;
            case "home": Activity.OnOptionsItemSelected(new HomeItem()); break;
            case "pause": Activity.PerformPause(); break;
            case "resume": Activity.PerformResume(); break;
            case "destroy": Activity.PerformDestroy(); break;
            // Expects a word such as notificationId=7 and passes 7 as the extra, with request code
            // 0.
            case "result": Activity.PerformActivityResult(0, Result.Ok, new Intent().PutExtra("notificationId", arg.Split('=', 2)[1])); break;
            // The number is cast straight to the enum: "sdk 19" gives Kitkat, and a level with no
            // name in the enum is kept as a bare number.
            case "sdk": Build.VERSION.SdkInt = (BuildVersionCodes)int.Parse(arg); break;
            default: Console.WriteLine("events: js NAME [ARG], link URL, open URI, push key=value..., token T, back, home, pause, resume, destroy, result notificationId=N, sdk N"); break;
        }
    }

    /// <summary>A deep link goes to the activity whose intent filter takes its scheme.</summary>
    static void Open(Android.Net.Uri uri)
    {
        var scheme = uri.ToString().Split(':')[0];
        // Only the current activity's filters are checked; no other activity is launched for the
        // link.
        if (Activity.GetType().GetCustomAttributes<IntentFilterAttribute>().Any(f => f.DataScheme == scheme))
            Activity.PerformNewIntent(new Intent(Intent.ActionView).SetData(uri));
        else
            Console.WriteLine("no activity takes " + scheme);
    }

    /// <summary>
    /// A menu item whose only member is ItemId, set to the Home resource id.
    /// </summary>
    class HomeItem : Java.Lang.Object, IMenuItem
    {
        public int ItemId => Android.Resource.Id.Home;
    }

    public static void Main(string[] args)
    {
        Launch(args);
        Console.WriteLine("page: " + Activity.PageOnScreen?.Title);
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            try
            {
                Handle(line);
            }
            catch (Exception e)
            {
                // The inner exception's message is preferred, so a wrapped failure shows the
                // message of its cause.
                Console.WriteLine("crash: " + (e.InnerException ?? e).Message);
            }
            // When PageOnScreen is null, only "page: " is printed.
            Console.WriteLine("page: " + Activity.PageOnScreen?.Title);
        }
    }
}
