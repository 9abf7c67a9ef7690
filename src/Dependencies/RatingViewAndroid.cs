/*
 * Android rating view service; Show has an empty body, so calling it does nothing.
 */
using IxdeFen.Utils.Dependencies;
using Xamarin.Forms;

[assembly: Xamarin.Forms.Dependency(typeof(IxdeFen.Droid.Dependencies.RatingViewAndroid))]
namespace IxdeFen.Droid.Dependencies
{
    public class RatingViewAndroid : IRatingView
    {
        public void Show()
        {
         
        }
    }
}
