/*
 * Sends screen views, events, exceptions and custom dimensions to Google Analytics. GAService
 * keeps the GoogleAnalytics instance and the tracker in static fields shared by all its instances.
 * GADependenciesAndroid forwards each call to the lazily created instance returned by
 * GetGASInstance, and both classes are registered with DependencyService. Initialize_NativeGAS
 * must run with a non-null context before any Track_ method; until then GATracker is null.
 */
using System;
using Xamarin.Forms;
using IxdeFen.Utils.Dependencies;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.Gms.Analytics;


[assembly: Xamarin.Forms.Dependency(typeof(IxdeFen.Droid.GAServiceAndroid.GAService))]
[assembly: Xamarin.Forms.Dependency(typeof(IxdeFen.Droid.Dependencies.GADependenciesAndroid))]


namespace IxdeFen.Droid
{
    public class GAServiceAndroid
    {
        public class GAService : IGAService
        {
            public String TrackingId = "UA-XXXXXXXX-X";
            static GoogleAnalytics GAInstance;
            static Tracker GATracker;
            /// <summary>
            /// Cached result of GetGASInstance; because the tracker fields are static, every
            /// GAService instance sends through the same tracker.
            /// </summary>
            static GAService thisRef;

            public static GAService GetGASInstance()
            {
                if (thisRef == null)
                {
                    thisRef = new GAService();
                }
                return thisRef;
            }

            /// <summary>
            /// Despite the null default, AppContext must be supplied, because its
            /// ApplicationContext is read on the first line.
            /// </summary>
            public void Initialize_NativeGAS(Context AppContext = null)
            {
                GAInstance = GoogleAnalytics.GetInstance(AppContext.ApplicationContext);
                // The dispatch period comes from Session.GoogleAnalyticsPeriodicTime, in seconds,
                // and sets how often queued hits are sent.
                GAInstance.SetLocalDispatchPeriod(IxdeFen.Utils.Types.Session.GoogleAnalyticsPeriodicTime); //in seconds.
                GATracker = GAInstance.NewTracker(TrackingId);
                // Uncaught exceptions are reported to the tracker automatically, in addition to
                // those sent through Track_App_Exception.
                GATracker.EnableExceptionReporting(true);
                GATracker.EnableAdvertisingIdCollection(true);
            }

            public void Track_App_Page(string PageNameToTrack)
            {
                // The screen name stays set on the tracker and is attached to later hits of every
                // kind until it is changed.
                GATracker.SetScreenName(PageNameToTrack);
                GATracker.Send(new HitBuilders.ScreenViewBuilder().Build());
            }


            public void Track_App_Event(string GAEventCategory, string EventToTrack)
            {
                var EventBuilder = new HitBuilders.EventBuilder();
                EventBuilder.SetCategory(GAEventCategory);
                EventBuilder.SetAction(EventToTrack);
                // Every event carries the same fixed label, so events differ only by category and
                // action.
                EventBuilder.SetLabel("AppEvent");
                GATracker.Send(EventBuilder.Build());
            }

            public void Track_App_Exception(string ExceptionMessageToTrack, bool isFatalException)
            {
                var ExBuilder = new HitBuilders.ExceptionBuilder();
                ExBuilder.SetDescription(ExceptionMessageToTrack);
                ExBuilder.SetFatal(isFatalException);
                GATracker.Send(ExBuilder.Build());
            }


            public void Track_App_Dimension(uint dimension, string value)
            {
                // The dimension goes out on a screen-view hit, and its index is cast from uint to
                // int and passed through unchanged. For example, 1 sets custom dimension 1 to
                // value.
                using (var pageView = new HitBuilders.ScreenViewBuilder())
                {
                    pageView.SetCustomDimension((int)dimension, value);
                    GATracker.Send(pageView.Build());
                }
            }
        }
    }
}


namespace IxdeFen.Droid.Dependencies
{
    public class GADependenciesAndroid : IGAService
    {
        public void Track_App_Page(string PageNameToTrack)
        {
            // Each forwarder calls GetGASInstance, so the singleton is created on first use; the
            // tracker itself still depends on Initialize_NativeGAS having run.
            GAServiceAndroid.GAService.GetGASInstance().Track_App_Page(PageNameToTrack);
        }

        public void Track_App_Event(string GAEventCategory, string EventToTrack)
        {
            GAServiceAndroid.GAService.GetGASInstance().Track_App_Event(GAEventCategory, EventToTrack);
        }

        public void Track_App_Exception(string ExceptionMessageToTrack, bool isFatalException)
        {
            GAServiceAndroid.GAService.GetGASInstance().Track_App_Exception(ExceptionMessageToTrack, isFatalException);
        }

        public void Track_App_Dimension(uint dimension, string value)
        {
            GAServiceAndroid.GAService.GetGASInstance().Track_App_Dimension(dimension, value);
        }
    }
}
