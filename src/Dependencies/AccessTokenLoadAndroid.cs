/*
 * Reads the access token from MainActivity, caches it in Global.Token as a side effect, and
 * returns it, or returns an empty string when it is null or empty.
 */
using IxdeFen.Utils.Dependencies;

using IxdeFen.Utils.Types;

using Xamarin.Forms;

[assembly: Xamarin.Forms.Dependency(typeof(IxdeFen.Droid.Dependencies.AccessTokenLoadAndroid))]

namespace IxdeFen.Droid.Dependencies
{
    public class AccessTokenLoadAndroid :  IAccesTokenLoad
    {
        public string GetAccessToken()
        {
            Global.Token = MainActivity.GetAccesToken();
            if(!string.IsNullOrEmpty(Global.Token))
                return Global.Token;
            return "";
        }
    }
}
