/*
 * Drives AndHUD and an Android Dialog from one shared instance. ShowCancellableLoading shows the
 * loading mask at once and schedules the cancel offer on a Handler, while Dismiss removes the
 * pending offer, the cancel dialog and the HUD.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Widget;
using AndroidHUD;

namespace IxdeFen.Droid.CustomRenderer
{
    // A loading HUD that, once loading has lasted the given delay, shows the cancellation message with a cancel button.
    public class CustomAndHUD
    {
        readonly Handler handler = new Handler();
        Action offerCancel;
        Dialog cancelDialog;

        public static CustomAndHUD Shared { get; } = new CustomAndHUD();

        public void ShowCancellableLoading(Android.App.Activity activity, string message, string cancellationMessage, uint cancellationMessageDelay, string cancelButtonLabel, Action cancellingCallBackMethod)
        {
            // Clears any earlier HUD, pending offer and cancel dialog first, so at most one offer
            // is scheduled at a time.
            Dismiss(activity);
            AndHUD.Shared.Show(activity, message, maskType: MaskType.Black);
            // The callback is stored in a field so Dismiss can remove this exact callback before
            // it runs.
            offerCancel = () =>
            {
                AndHUD.Shared.Show(activity, cancellationMessage, maskType: MaskType.Black);
                var cancelButton = new Button(activity) { Text = cancelButtonLabel };
                cancelButton.Click += (sender, e) =>
                {
                    // Dismissing happens before the callback runs, so the callback can show a new
                    // HUD without it being cleared.
                    Dismiss(activity);
                    cancellingCallBackMethod?.Invoke();
                };
                cancelDialog = new Dialog(activity);
                cancelDialog.SetContentView(cancelButton);
                cancelDialog.Show();
            };
            // The delay is in milliseconds: with 3000, the button appears three seconds after
            // loading began, unless Dismiss runs first.
            handler.PostDelayed(offerCancel, cancellationMessageDelay);
        }

        public void Dismiss(Context context)
        {
            handler.RemoveCallbacks(offerCancel);
            cancelDialog?.Dismiss();
            cancelDialog = null;
            AndHUD.Shared.Dismiss(context);
        }
    }
}
