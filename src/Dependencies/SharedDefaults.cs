/*
 * Key-value store whose set ignores its arguments and whose get returns an empty string for every
 * key.
 */
using Android.Content;
using Android.OS;
using IxdeFen.Utils.Dependencies;

namespace IxdeFen.Droid.Dependencies
{
    public class SharedDefaults : ISharedDefaults
    {

        public SharedDefaults()
        {
        }

        public void set(string key, string value)
        {

        }

        public string get(string key)
        {
            return "";
        }
    }
}
