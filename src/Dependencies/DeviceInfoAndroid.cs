/*
 * Reports the screen size in density-independent units. It also provides a logging entry point
 * whose body is empty.
 */
using IxdeFen.Utils.Dependencies;
using Xamarin.Forms;
using Android.Content.Res;

[assembly: Xamarin.Forms.Dependency(typeof(IxdeFen.Droid.Dependencies.DeviceInfoAndroid))]


namespace IxdeFen.Droid.Dependencies
{
    public class DeviceInfoAndroid : IDeviceInfo
    {
        public Size DisplaySize()
        {
            // Pixels are divided by density and truncated by the int cast. For example, 1080 px at
            // density 3.0 gives 360, and 1080 px at 2.625 gives 411.43, stored as 411.
            var width = (int)(Resources.System.DisplayMetrics.WidthPixels / Resources.System.DisplayMetrics.Density);
            var height = (int)(Resources.System.DisplayMetrics.HeightPixels / Resources.System.DisplayMetrics.Density);
            return new Size()
            {
                Width = width,
                Height = height
            };
        }

        public void Log(string message)
        {
        }
    }
}
