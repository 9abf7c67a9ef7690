/*
 * Shows the video at the SourceURL extra in a VideoView that fills the activity, titled by the
 * Title extra, and starts playback at once; declaring orientation and screen size changes stops
 * rotation from recreating the activity.
 */
using Android.App;
using Android.OS;
using Android.Widget;

namespace IxdeFen.Droid.Activity
{
    [Activity(Label = "Video", ConfigurationChanges = Android.Content.PM.ConfigChanges.Orientation | Android.Content.PM.ConfigChanges.ScreenSize)]
    public class VideoViewActivity : Android.App.Activity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            Title = Intent.GetStringExtra("Title");
            var videoView = new VideoView(this);
            SetContentView(videoView);
            videoView.SetVideoURI(Android.Net.Uri.Parse(Intent.GetStringExtra("SourceURL")));
            videoView.Start();
        }
    }
}
