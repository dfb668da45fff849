using System;
using Android.Content;
using CynoRex.Core.Plugins;
using CynoRex.Droid;
using Xamarin.Essentials;

[assembly: Xamarin.Forms.Dependency(typeof(AndroidQrCodeScanner))]

namespace CynoRex.Droid
{
    /// <summary>
    /// The camera scanner: it keeps what a tile set (the scan's action, the menu's backup action and
    /// its text) for QrCodeScanningActivity, and starts that activity from the current one.
    /// </summary>
    public class AndroidQrCodeScanner : IQrCodeScanner
    {
        private string _backupActionText;
        private Action _backupAction;
        private Action<string> _successfulScanAction;

        public void SetBackupAction(string backupActionText, Action backupAction)
        {
            _backupActionText = backupActionText;
            _backupAction = backupAction;
        }

        public void SetSuccessfulScanAction(Action<string> successfulScanAction) => _successfulScanAction = successfulScanAction;

        public void StartNativeScanningUi()
        {
            var activity = Platform.CurrentActivity;
            activity.StartActivityForResult(new Intent(activity, typeof(QrCodeScanningActivity)), QrCodeScanningActivity.RequestCode);
        }

        public Action<string> GetSuccessfulScanAction() => _successfulScanAction;

        public Action GetBackupAction() => _backupAction;

        public string GetBackupActionString() => _backupActionText;
    }
}
