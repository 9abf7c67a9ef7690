/*
 * Locks the screen orientation of the activity returned by the inherited GetActivity to landscape
 * or portrait. The lock stays in place until RequestedOrientation is set again.
 */
using Android.App;
using Android.Content.PM;
using IxdeFen.Utils.Dependencies;
using Xamarin.Forms;

[assembly: Xamarin.Forms.Dependency(typeof(IxdeFen.Droid.Dependencies.OrientationHandler))]
namespace IxdeFen.Droid.Dependencies
{
    public class OrientationHandler : BaseDependencyImplementation, IOrientationHandler
    {
        public void ForceLandscape()
        {
            GetActivity().RequestedOrientation = ScreenOrientation.Landscape;
        }

        public void ForcePortrait()
        {
            GetActivity().RequestedOrientation = ScreenOrientation.Portrait;
        }
    }
}
