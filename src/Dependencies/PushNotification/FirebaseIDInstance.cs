/*
 * Service registered for the instance-ID token refresh event. When the token changes, it logs the
 * refresh and stores the new token in the shared Global.Token; it does not contact any server.
 */
using Android.App;
using Android.Content;
using Android.Util;
using Firebase.Iid;
using IxdeFen.Utils.Types;

namespace IxdeFen.Droid.Dependencies.PushNotification
{
	[Service()]
	[IntentFilter(new[] { "com.google.firebase.INSTANCE_ID_EVENT" })]
	public class FirebaseIDInstance : FirebaseInstanceIdService
	{
		public override void OnTokenRefresh()
		{
			var refreshedToken = FirebaseInstanceId.Instance.Token;
		
			SendTokenToServer(refreshedToken);
		}

		void SendTokenToServer(string refreshedToken)
		{
			Log.Debug(PackageName, "Firebase token refreshed");
			Global.Token = refreshedToken;
		}
	}
}
