/*
 * Gives its subclasses the activity that the CurrentActivity plugin currently reports.
 */
using Plugin.CurrentActivity;

namespace IxdeFen.Droid.Dependencies
{
    public class BaseDependencyImplementation
    {
        protected Android.App.Activity GetActivity()
        {
            return CrossCurrentActivity.Current.Activity;
        }
    }
}
