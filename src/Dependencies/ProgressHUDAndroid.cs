/*
 * Shows and dismisses loading indicators of two kinds. One is a custom spinner dialog that closes
 * itself after 30 seconds; the others are AndHUD or CustomAndHUD overlays for messages, errors,
 * toasts and cancellable loading. The parameterless ShowMessage owns the dialog, the handler and
 * the pending callback as instance state, and Dismiss closes both kinds at once.
 */
using System;
using AndroidHUD;
using Xamarin.Forms;
using IxdeFen.Droid.CustomRenderer;
using IxdeFen.Utils.Dependencies;

[assembly: Xamarin.Forms.Dependency(typeof(IxdeFen.Droid.Dependencies.ProgressHUDAndroid))]
namespace IxdeFen.Droid.Dependencies
{
    public class ProgressHUDAndroid : IProgressHUD
    {
        /// <summary>
        /// Holds at most one dialog; each parameterless ShowMessage dismisses the previous dialog
        /// before replacing it.
        /// </summary>
        SolratroCustomProgressDialog _dialog;
        private Android.OS.Handler handler ;
        /// <summary>
        /// The delegate posted to the handler, kept so that the pending timeout can be removed
        /// later.
        /// </summary>
        private Action action;

        public void ShowMessage()
        {
            try
            {
                // Removes the timeout posted by the previous call before the handler field is
                // replaced.
                handler?.RemoveCallbacks(action);
                handler = new Android.OS.Handler();
                action = Callback;
                if (_dialog != null)
                {
                    _dialog.Dismiss();
                }
                // The 3 is passed as the dialog's theme argument.
                _dialog = new SolratroCustomProgressDialog(Forms.Context, 3);
                _dialog.SetCancelable(false);
                _dialog.Show();
                // 30000 ms: the dialog closes itself after 30 seconds unless Dismiss runs first.
                handler.PostDelayed(action, 30000);
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Timeout path posted by ShowMessage; it dismisses the current dialog and removes any
        /// remaining post of the same action.
        /// </summary>
        void Callback()
        {
            try
            {
                if (_dialog != null)
                {
                    _dialog.Dismiss();
                }
                handler.RemoveCallbacks(action);
            }
            catch (Exception ex)
            {
            }
        }

        public void ShowCancellableMessage(string message, string cancellationMessage, uint cancellationMessageDelay, string cancelButtonLabel, Action cancellingCallBackMethod)
        {
            CustomAndHUD.Shared.ShowCancellableLoading((Android.App.Activity)Forms.Context, message, cancellationMessage, cancellationMessageDelay, cancelButtonLabel, cancellingCallBackMethod);

        }

        public void ShowMessage(string message)
        {
            AndHUD.Shared.Show(Forms.Context, message, maskType: MaskType.Black);
        }

        public void ErrorMessage(string message)
        {
            AndHUD.Shared.ShowError(Forms.Context, message, MaskType.Black);
        }

        public void Dismiss()
        {
            try
            {
                CustomAndHUD.Shared.Dismiss(null);
                AndHUD.Shared.Dismiss(null);
                // _dialog and handler stay null until the parameterless ShowMessage has run once.
                // Before that, this line throws and the exception is caught, after both HUDs have
                // already been dismissed.
                _dialog.Dismiss();
                handler.RemoveCallbacks(action);
            }
            catch (Exception ex)
            {

            }
            
        }

        public void ShowMessageClearType()
        {
            AndHUD.Shared.Show(Forms.Context, maskType: MaskType.Clear);
        }

        public void ShowMessageClearType(string message)
        {
            AndHUD.Shared.Show(Forms.Context, message, maskType: MaskType.Clear);
        }

        public void ToastMessage()
        {
            AndHUD.Shared.ShowToast(Forms.Context, null, maskType: MaskType.Clear);
        }

        public void ToastMessage(string message)
        {
            // The toast disappears after 4 seconds.
            AndHUD.Shared.ShowToast(Forms.Context, message, maskType: MaskType.Clear, timeout: TimeSpan.FromSeconds(4));
        }
    }
}
