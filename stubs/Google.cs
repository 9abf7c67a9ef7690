// Stand-ins for Google Play services (availability check, Google Analytics: each hit is printed) and
// Firebase Cloud Messaging (the host delivers messages and token refreshes to the app's services).
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Runtime;

namespace Android.Gms.Common
{
    public class ConnectionResult
    {
        public const int Success = 0;
    }

    public class GoogleApiAvailability
    {
        public static GoogleApiAvailability Instance { get; } = new GoogleApiAvailability();
        /// <summary>
        /// Always reports Success, so the app never sees Play services as missing or out of date,
        /// as the real check can report.
        /// </summary>
        public int IsGooglePlayServicesAvailable(Context context) => ConnectionResult.Success;
    }

    public static class GooglePlayServicesUtil
    {
        /// <summary>
        /// Always false, unlike the real check, which is true for errors the user can resolve.
        /// </summary>
        public static bool IsUserRecoverableError(int errorCode) => false;
    }
}

namespace Android.Gms.Analytics
{
    public class GoogleAnalytics : Java.Lang.Object
    {
        /// <summary>
        /// Gives a new object on each call, where the real GetInstance gives one shared instance.
        /// </summary>
        public static GoogleAnalytics GetInstance(Context context) => new GoogleAnalytics();
        public void SetLocalDispatchPeriod(int dispatchPeriodInSeconds) { }
        public Tracker NewTracker(string trackingId) => new Tracker();
    }

    public class Tracker : Java.Lang.Object
    {
        string screenName;

        public void EnableExceptionReporting(bool enable) { }
        public void EnableAdvertisingIdCollection(bool enable) { }
        public void SetScreenName(string screenName) => this.screenName = screenName;

        public void Send(IDictionary<string, string> hit) =>
            Emulator.Show("analytics hit: " + string.Join(", ", hit.Prepend(new KeyValuePair<string, string>("screen", screenName)).Select(p => p.Key + "=" + p.Value)));
    }

    public class HitBuilders
    {
        public class HitBuilder : Java.Lang.Object
        {
            protected readonly Dictionary<string, string> Hit = new Dictionary<string, string>();
            public void SetCustomDimension(int index, string dimension) => Hit["dimension" + index] = dimension;
            public IDictionary<string, string> Build() => Hit;
        }

        public class ScreenViewBuilder : HitBuilder
        {
            public ScreenViewBuilder() { Hit["type"] = "screenview"; }
        }

        public class EventBuilder : HitBuilder
        {
            public EventBuilder() { Hit["type"] = "event"; }
            public void SetCategory(string category) => Hit["category"] = category;
            public void SetAction(string action) => Hit["action"] = action;
            public void SetLabel(string label) => Hit["label"] = label;
        }

        public class ExceptionBuilder : HitBuilder
        {
            public ExceptionBuilder() { Hit["type"] = "exception"; }
            public void SetDescription(string description) => Hit["description"] = description;
            public void SetFatal(bool fatal) => Hit["fatal"] = fatal.ToString();
        }
    }
}

namespace Firebase.Messaging
{
    public class FirebaseMessagingService : Service
    {
        public virtual void OnMessageReceived(RemoteMessage message) { }
    }

    public class RemoteMessage : Java.Lang.Object
    {
        public RemoteMessage(IDictionary<string, string> data) { Data = data; }
        public IDictionary<string, string> Data { get; }
    }
}

namespace Firebase.Iid
{
    public class FirebaseInstanceIdService : Service
    {
        public virtual void OnTokenRefresh() { }
    }

    public class FirebaseInstanceId : Java.Lang.Object
    {
        public static FirebaseInstanceId Instance { get; } = new FirebaseInstanceId();
        public string Token { get; set; }
    }
}
