/*
 * Classifies the default display's current rotation as landscape or portrait; Init has an empty
 * body.
 */
using Android.App;
using Android.Content;
using Android.Runtime;
using Android.Views;
using IxdeFen.Utils.Dependencies;
using Xamarin.Forms;

[assembly: Xamarin.Forms.Dependency(typeof(IxdeFen.Droid.Dependencies.DeviceOrientationImplementation))]
namespace IxdeFen.Droid.Dependencies
{
    public class DeviceOrientationImplementation : IDeviceOrientation
    {
        public static void Init()
        {
        }
        public DeviceOrientations GetOrientation()
        {
            var surfaceOrientation = Android.App.Application.Context.GetSystemService(Android.App.Application.WindowService).JavaCast<IWindowManager>().DefaultDisplay.Rotation;

            // Rotation is measured from the device's natural orientation, so 90 and 270 mean
            // landscape on devices that are naturally portrait. Rotations 0 and 180 map to
            // Portrait.
            if (surfaceOrientation == SurfaceOrientation.Rotation90 || surfaceOrientation == SurfaceOrientation.Rotation270)
            {
                return DeviceOrientations.Landscape;
            }
            return DeviceOrientations.Portrait;
        }
    }
}
