/*
 * Holds one Android context in a static, settable property.
 */
using Android.Content;

namespace IxdeFen.Droid.Dependencies.AndroidUtils
{
    public static class AndroidUtils
    {
        public static Context Context { get; set; }
    }
}
