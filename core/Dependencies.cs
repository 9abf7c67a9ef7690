/*
 * Declares the platform services that the shared Xamarin.Forms code reaches through
 * DependencyService, as Client does for IProgressHUD and GasConnect does for IGAService. It also
 * declares the DeviceOrientations values that IDeviceOrientation reports. Each interface is only a
 * contract, and DependencyService.Get resolves the implementation at the moment of the call.
 */
using System;
using Xamarin.Forms;

namespace IxdeFen.Utils.Dependencies
{
    public enum DeviceOrientations { Portrait, Landscape }

    public interface IProgressHUD
    {
        void ShowMessage();
        void ShowMessage(string message);
        /// <summary>
        /// The arguments are the text shown while loading, the text shown when cancelling is
        /// offered, the delay before that offer, the cancel button's label and the action run on
        /// cancel. CustomAndHUD.ShowCancellableLoading takes the same arguments in the same order.
        /// </summary>
        void ShowCancellableMessage(string message, string cancellationMessage, uint cancellationMessageDelay, string cancelButtonLabel, Action cancellingCallBackMethod);
        void ErrorMessage(string message);
        void Dismiss();
        void ShowMessageClearType();
        void ShowMessageClearType(string message);
        void ToastMessage();
        void ToastMessage(string message);
    }

    public interface IAccesTokenLoad { string GetAccessToken(); }
    public interface IVideoView { void PlayVideo(string sourceURL, string navigationTitle); }
    public interface IBadgeIcon { void SetBadge(int count); void ClearBadge(); }
    public interface IDeviceOrientation { DeviceOrientations GetOrientation(); }
    public interface IOrientationHandler { void ForceLandscape(); void ForcePortrait(); }
    public interface IRatingView { void Show(); }
    public interface ISharedDefaults { void set(string key, string value); string get(string key); }

    public interface IAppStarter
    {
        void StartApp(string packageName, string loginParam);
        void OpenAppUpdate();
    }

    public interface IDeviceInfo
    {
        Size DisplaySize();
        void Log(string message);
    }

    public interface ISaveAndLoad
    {
        void SaveText(string filename, string text);
        string LoadText(string filename);
    }

    public interface IGAService
    {
        void Track_App_Page(string PageNameToTrack);
        void Track_App_Event(string GAEventCategory, string EventToTrack);
        void Track_App_Exception(string ExceptionMessageToTrack, bool isFatalException);
        void Track_App_Dimension(uint dimension, string value);
    }
}
