using System;
using Android.Content;
using Android.Net;
using Android.OS;
using IxdeFen.Utils.Dependencies;
using Xamarin.Forms;

[assembly: Xamarin.Forms.Dependency(typeof(IxdeFen.Droid.Dependencies.AppStarter))]
namespace IxdeFen.Droid.Dependencies
{
    public class AppStarter : IAppStarter
    {
        public void StartApp(string packageName, string loginParam)
        {
            Intent intent = Android.App.Application.Context.PackageManager.GetLaunchIntentForPackage(packageName);
            if (intent != null)
            {
                // NewTask is needed because the application context is not an activity, and
                // Android refuses to start an activity from a non-activity context without this
                // flag.
                intent.AddFlags(ActivityFlags.NewTask);

                var bundle = new Bundle();
                // The login value travels as the string extra loginParam, in a bundle that is
                // merged into the launch intent's extras.
                bundle.PutString("loginParam", loginParam);
                intent.PutExtras(bundle);

                Android.App.Application.Context.StartActivity(intent);
            }
            else
            {
                intent = new Intent(Intent.ActionView);
                intent.AddFlags(ActivityFlags.NewTask);
                intent.SetData(Android.Net.Uri.Parse("market://details?id=" + packageName));
                Android.App.Application.Context.StartActivity(intent);
            }
        }

        public void OpenAppUpdate()
        {
            Intent intent = new Intent(Intent.ActionView);
            // ClearTask combined with NewTask clears any existing task the store activity would
            // join before that activity starts.
            intent.AddFlags(ActivityFlags.NewTask | ActivityFlags.SingleTop | ActivityFlags.ClearTask);
            intent.SetData(Android.Net.Uri.Parse("market://details?id=" + Android.App.Application.Context.PackageName));
            Android.App.Application.Context.StartActivity(intent);
        }
    }
}
