/*
 * Plays a video by starting VideoViewActivity from Forms.Context, passing the URL and title as
 * intent extras under the string keys SourceURL and Title.
 */
using Android.Content;
using IxdeFen.Droid.Activity;
using IxdeFen.Utils.Dependencies;
using Xamarin.Forms;

[assembly: Xamarin.Forms.Dependency(typeof(IxdeFen.Droid.Dependencies.AndroidVideoView))]
namespace IxdeFen.Droid.Dependencies
{
    public class AndroidVideoView : IVideoView
    {
        public void PlayVideo(string sourceURL, string navigationTitle)
        {
            var intent = new Intent(Forms.Context, typeof(VideoViewActivity));
            intent.PutExtra("SourceURL", sourceURL);
            intent.PutExtra("Title", navigationTitle);
            Forms.Context.StartActivity(intent);
        }
    }
}
