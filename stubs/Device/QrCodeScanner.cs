// Part of the device stand-in (see Program.cs): the device's QR camera. Starting the scanner
// shows a scan prompt on the screen; "scan TEXT" stands for the camera reading TEXT and
// "manual" for the scanner menu's backup action.
using CynoRex.Core.Plugins;

namespace CynoRex.Device;

public sealed class QrCodeScanner : IQrCodeScanner
{
    private string _backupActionText;
    private Action _backupAction;
    private Action<string> _successfulScanAction;

    public bool IsScanning { get; private set; }

    public void SetBackupAction(string backupActionText, Action backupAction)
    {
        _backupActionText = backupActionText;
        _backupAction = backupAction;
    }

    public void SetSuccessfulScanAction(Action<string> successfulScanAction) => _successfulScanAction = successfulScanAction;

    public void StartNativeScanningUi() => IsScanning = true;

    public Action<string> GetSuccessfulScanAction() => _successfulScanAction;

    public Action GetBackupAction() => _backupAction;

    public string GetBackupActionString() => _backupActionText;

    public void Scan(string text)
    {
        IsScanning = false;
        _successfulScanAction?.Invoke(text);
    }

    public void Close() => IsScanning = false;

    public void Manual()
    {
        IsScanning = false;
        _backupAction?.Invoke();
    }
}
