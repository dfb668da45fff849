using System;

namespace CynoRex.Core.Plugins
{
    /// <summary>
    /// The device's QR camera. A tile sets what a scan does and what the scanner's menu offers
    /// instead (e.g. "Manual Entry"), then starts the native scanning screen.
    /// </summary>
    public interface IQrCodeScanner
    {
        void SetBackupAction(string backupActionText, Action backupAction);
        void SetSuccessfulScanAction(Action<string> successfulScanAction);
        void StartNativeScanningUi();
        Action<string> GetSuccessfulScanAction();
        Action GetBackupAction();
        string GetBackupActionString();
    }
}
