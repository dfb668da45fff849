/*
 * Scans a single QR code using the Play services vision camera source and barcode detector.
 * OnCreate connects the detector to a QrCodeTextDetector processor and registers
 * SurfaceHolderDelegate. The camera therefore starts when the preview surface is created, after a
 * camera-permission check, and stops when the surface is destroyed. The first detection beeps,
 * vibrates, stops the camera, finishes the activity and passes the text to the action from the
 * IQrCodeScanner dependency service; _hasScanned stops later detections from repeating this. The
 * options menu offers that service's backup action instead, and _isScanningLock serializes
 * starting, stopping and releasing the camera source.
 */
using System;
using System.Linq;
using Acr.UserDialogs;
using Android;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Gms.Vision;
using Android.Gms.Vision.Barcodes;
using Android.Media;
using Android.OS;
using Android.Runtime;
using Android.Views;
using CynoRex.Core.Plugins;
using Xamarin.Forms;
using Application = Android.App.Application;

namespace CynoRex.Droid
{
    [Activity(Label = "Scan Qr Code", Theme = "@style/EggActionBarTheme", ScreenOrientation = ScreenOrientation.Portrait)]
    public class QrCodeScanningActivity : Activity
    {      
        /// <summary>
        /// Adapts the Java surface-holder callback to two actions. It derives from Java.Lang.Object
        /// so Android can hold it as a callback.
        /// </summary>
        public class SurfaceHolderDelegate : Java.Lang.Object, ISurfaceHolderCallback
        {
            #region Fields

            private readonly Action _onCreated;

            private readonly Action _onDestroyed;

            #endregion

            #region Constructors

            public SurfaceHolderDelegate(Action onCreated, Action onDestroyed)
            {
                _onDestroyed = onDestroyed;
                _onCreated = onCreated;
            }

            #endregion

            #region Interface Implementation

            public void SurfaceChanged(ISurfaceHolder holder, [GeneratedEnum] Android.Graphics.Format format, int width, int height)
            {
                // Nothing to do here
            }

            public void SurfaceCreated(ISurfaceHolder holder)
            {
                _onCreated();
            }

            public void SurfaceDestroyed(ISurfaceHolder holder)
            {
                _onDestroyed();
            }

            #endregion
        }

        #region Constants

        private const int RequestCameraPermissionId = 0;

        /// <summary>
        /// MainActivity.OnActivityResult compares request codes against this value.
        /// </summary>
        public static int RequestCode = 1;

        #endregion

        #region Fields

        /// <summary>
        /// Detections arrive on the detector's own thread, not the UI thread, which is why the
        /// once-only scan flag has its own lock.
        /// </summary>
        private readonly object _hasScannedLock = new object();

        private readonly object _isScanningLock = new object();

        private BarcodeDetector _barcodeDetector;

        private CameraSource _cameraSource;

        private SurfaceView _cameraView;

        private bool _hasScanned;

        private bool _isScanning;

        private ToneGenerator _toneGenerator;

        private Vibrator _vibrator;

        #endregion

        #region Methods

        protected override void OnCreate(Bundle savedInstanceState) 
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.activity_qr_code_scanning);

            // 100 is the top of ToneGenerator's 0 to 100 volume range.
            _toneGenerator = new ToneGenerator(Android.Media.Stream.Music, 100);
            _vibrator = GetSystemService(global::Android.Content.Context.VibratorService) as Vibrator;
            _cameraView = FindViewById<SurfaceView>(Resource.Id.surface_view);

            _barcodeDetector =
                new BarcodeDetector.Builder(this)
                    .SetBarcodeFormats(BarcodeFormat.QrCode)
                    .Build();

            _cameraSource =
                new CameraSource.Builder(this, _barcodeDetector)
                    .SetAutoFocusEnabled(true)
                    .Build();

            var detector = new QrCodeTextDetector();
            detector.OnTextDetected += text =>
            {
                lock (_hasScannedLock)
                {
                    // The flag is checked and set under the lock, so a burst of frames holding the
                    // same code triggers the feedback and the callback only once.
                    if (!_hasScanned)
                    {
                        _toneGenerator.StartTone(Tone.CdmaPip, 150);
                        // VibrationEffect exists from Android O; CreateOneShot(150, 10) vibrates
                        // for 150 ms at amplitude 10 out of 255. Earlier versions use the
                        // duration-only overload for 50 ms.
                        if (Build.VERSION.SdkInt >= BuildVersionCodes.O)
                        {
                            _vibrator.Vibrate(VibrationEffect.CreateOneShot(150, 10));
                        }
                        else
                        {
                            _vibrator.Vibrate(50);
                        }
                        _hasScanned = true;
                        
                        // Camera and activity calls are posted to the UI thread; the scan action
                        // runs after Finish has been requested.
                        RunOnUiThread(() =>
                        {
                            StopScanning();
                            Finish();
                            DependencyService.Get<IQrCodeScanner>().GetSuccessfulScanAction()(text);
                        });
                    }
                }
            };
          
            _barcodeDetector.SetProcessor(detector);

            // Scanning starts only once the surface exists, because CameraSource.Start needs a
            // ready holder; a recreated surface starts the camera again.
            _cameraView.Holder?.AddCallback(new SurfaceHolderDelegate(StartScanning, StopScanning));
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            MenuInflater?.Inflate(Resource.Menu.barcode_backup_action, menu);
            // The first menu item is retitled with the label the scanner service supplies.
            menu.GetItem(0)?.SetTitle(DependencyService.Get<IQrCodeScanner>().GetBackupActionString());
            // A tile that set no backup action (Receive/Sort Packages) gets no menu.
            return DependencyService.Get<IQrCodeScanner>().GetBackupAction() != null && base.OnPrepareOptionsMenu(menu);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item.ItemId == Resource.Id.action_barcode_backup)
            {
                // A Canceled result makes MainActivity forward nothing; the service's backup
                // action then runs instead.
                var intent = new Intent(this, typeof(MainActivity));
                SetResult(Result.Canceled, (intent));   
                Finish();
                DependencyService.Get<IQrCodeScanner>().GetBackupAction()();
            }

            return base.OnOptionsItemSelected(item);
        }
        
        protected override void OnDestroy()
        {
            _cameraView.Dispose();
            _toneGenerator.Release();
            _barcodeDetector.Dispose();
            // The camera source is released under the same lock as start and stop, so it cannot
            // race a surface callback.
            lock (_isScanningLock)
            {
                // Release stops the camera and frees it and the detector; Dispose only drops the
                // managed wrapper.
                _cameraSource.Release();
                _cameraSource.Dispose();
            }
            
            base.OnDestroy();
        }

        private void StartScanning()
        {
            // On Android M and later, without camera permission the request is made and scanning
            // waits for OnRequestPermissionsResult.
            if (Build.VERSION.SdkInt >= BuildVersionCodes.M)
            {
                var permissionStatus = CheckSelfPermission(Manifest.Permission.Camera);
                if (permissionStatus != Permission.Granted)
                {
                    RequestPermissions(new[] { Manifest.Permission.Camera }, RequestCameraPermissionId);
                    return;
                }
            }
            
            CameraScan();
        }

        private void CameraScan()
        {
            lock (_isScanningLock)
            {
                // _isScanning turns repeated starts into no-ops. It is set only after Start
                // succeeds, so a failed start can be tried again on the next surface creation.
                if (!_isScanning)
                {
                    try
                    {
                        _cameraSource.Start(_cameraView.Holder);
                        _isScanning = true;
                    }
                    catch (Java.IO.IOException ex)
                    {
                        // Start throws IOException when the camera cannot be opened. The user is
                        // alerted and _isScanning stays false.
                        UserDialogs.Instance.Alert("Failed to start camera view for scanning with error : " + ex.Message);
                    }
                }
            }   
        }

        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Permission[] grantResults)
        {
            if (requestCode == RequestCameraPermissionId)
            {
                if (grantResults != null && (grantResults.Length > 0) && (grantResults.FirstOrDefault() == Permission.Granted))
                {
                    CameraScan();
                }
                else
                {
                    //Permission Denied :(
                    UserDialogs.Instance.Toast("Accept Camera Permission Request To Use Scanning Function");
                }
            }
        }

        private void StopScanning()
        {
            lock (_isScanningLock)
            {
                // Stopping is a no-op unless a start succeeded, so both the scan handler and
                // surface destruction can call this.
                if (_isScanning)
                {
                    _cameraSource.Stop();
                    _isScanning = false;
                }
            }
        }

        #endregion

        private class QrCodeTextDetector : Java.Lang.Object, Detector.IProcessor
        {
            public delegate void DetectedTextDelegate(string text);

            public event DetectedTextDelegate OnTextDetected;

            public void ReceiveDetections(Detector.Detections detections)
            {
                // Only the first detected barcode is reported, and DisplayValue holds its decoded
                // text.
                if (detections.DetectedItems?.Size() != 0)
                {
                    var qrCodeData = (detections.DetectedItems?.ValueAt(0) as Barcode)?.DisplayValue;
                    OnTextDetected?.Invoke(qrCodeData);
                }
            }

            /// <summary>
            /// Called when the detector releases this processor; clearing the event drops the
            /// activity's handler, so no further text is delivered.
            /// </summary>
            public void Release()
            {
                OnTextDetected = null;
            }
        }
    }
}
