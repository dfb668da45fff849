/*
 * Hosts the Xamarin.Forms app on Android and runs a self-update flow. OnCreate initializes the
 * platform libraries and loads App with the installed version name. Each OnStart first asks for
 * write-storage permission and, once it is held, checks the server for a newer build; after that
 * it fetches performance tracking data if a user is signed in. The update check caches the
 * server's update info in a static field and offers an install dialog. InstallUpdate downloads the
 * package to the app's external files directory, logs the user out and hands the file to the
 * system installer. OnActivityResult broadcasts an OK result from the QR scanner's request code as
 * a message.
 */
using AndroidX.Core.Content;
using System;
using System.IO;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using CynoRex.Core;
using CynoRex.Core.Requests;
using CynoRex.Droid;
using Xamarin.Essentials;
using Application = Android.App.Application;
using Uri = Android.Net.Uri;
using WebClient = System.Net.WebClient;

namespace CynoRex.Droid
{
    [Activity(Label = "Warehouse Ops", Icon = "@drawable/icon", Theme = "@style/EggActionBarTheme",
        MainLauncher = true,  ScreenOrientation = ScreenOrientation.Portrait)]
    public class MainActivity : Xamarin.Forms.Platform.Android.FormsApplicationActivity
    {
        public const string AppCenterId = "APP_CENTER_APP_SECRET";
        /// <summary>
        /// Resolved once, when the type is first used. GetExternalFilesDir with an empty name gives
        /// the app-specific external files root, and it can return null when external storage is
        /// unavailable. A null directory makes DownloadFilePath a bare "/" plus the file name.
        /// </summary>
        private static readonly Java.IO.File DownloadDirectory = Application.Context.GetExternalFilesDir("");
        private const string DownloadFileName = "com.pelretec.scrambled.apk";
        public const int RequestStoragePermissionId = 1;
        /// <summary>
        /// Static, so one fetched result is reused by every later update check in the process, even
        /// from new activity instances.
        /// </summary>
        private static Egg.Forms.Shared.DataModels.AppUpdateInfoDto _latestUpdate;
        private static string DownloadFilePath => DownloadDirectory?.Path + "/" + DownloadFileName;

        /// <summary>
        /// A new FarmRequests is built on each access, so it always uses the client and requester
        /// App.Current holds at that moment.
        /// </summary>
        private FarmRequests FarmRequests => new FarmRequests(App.Current.State.EggFarmClient, App.Current.ApiRequester);

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            // The platform libraries are initialized before LoadApplication, so shared code
            // started by App can already use them.
            Xamarin.Essentials.Platform.Init(this, bundle);
            global::Xamarin.Forms.Forms.Init(this, bundle);
            global::XamSvg.Setup.InitSvgLib();
            Acr.UserDialogs.UserDialogs.Init(this);
            // VersionName is the display string; CheckForAppUpdate compares the numeric version
            // code instead.
            var deviceState = new Core.State.DeviceState
            {
                CurrentAppVersion = ApplicationContext?.PackageManager?.GetPackageInfo(ApplicationContext?.PackageName,0)?.VersionName,
            };
            LoadApplication(new App(deviceState));
        }

        /// <summary>
        /// The framework does not wait on this async void method, so the activity keeps starting
        /// while the awaits run. Tracking data is fetched only after the update check finishes or
        /// stops at a permission request.
        /// </summary>
        protected override async void OnStart()
        {
            base.OnStart();
            await GetFilePermissionAndCheckForAppUpdate();
            if (App.Current.State.CurrentUser != null)
            {
                var response = await FarmRequests.GetEmployeePerformanceTrackingData();
                App.Current.SetEmployeePerformanceTrackingData(response);
            }
        }

        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);

            // Only a successful result for the scanner's request code is forwarded. The Canceled
            // result set by the scanner's backup menu action is ignored here.
            if (requestCode == QrCodeScanningActivity.RequestCode && resultCode == Result.Ok)
            {
                var scannedText = data.GetStringExtra("scannedText");
                Xamarin.Forms.MessagingCenter.Send(Core.App.Current, "ScannedQrCodeText", scannedText);
            }
        }

        private async Task GetFilePermissionAndCheckForAppUpdate()
        {
            // Runtime permissions exist from Android M; on older versions the manifest permission
            // is granted at install, so the check is skipped. When permission is missing, the
            // request is made and the method returns without checking for updates;
            // OnRequestPermissionsResult continues the flow.
            if (Build.VERSION.SdkInt >= BuildVersionCodes.M)
            {
                var status = CheckSelfPermission(Android.Manifest.Permission.WriteExternalStorage);
                if (status != Permission.Granted)
                {
                    RequestPermissions(new[] { Android.Manifest.Permission.WriteExternalStorage }, RequestStoragePermissionId);
                    return;
                }
            }
            await CheckForAppUpdate();
        }
        
        public override async void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Permission[] grantResults)
        {
            if (requestCode == RequestStoragePermissionId)
            {
                // An empty grantResults array means the request was interrupted, and it is handled
                // like a denial.
                if (grantResults != null && (grantResults.Length > 0) && (grantResults[0] == Permission.Granted))
                {
                    await CheckForAppUpdate();
                }
                else
                {
                    //Permission Denied :( It is asked again when the app next starts (OnStart), not at
                    //once, so a refusal cannot loop.
                    Acr.UserDialogs.UserDialogs.Instance.Toast("Accept Storage Permission To Enable App Updates");
                }
            }
        }
        
        private async Task CheckForAppUpdate()
        {
            try
            {
                // A failed or null fetch leaves the field null, so the next check asks the server
                // again.
                if (_latestUpdate == null)
                {
                    _latestUpdate = await FarmRequests.GetLatestAppUpdate();
                }

#pragma warning disable CS0618 // Type or member is obsolete
                var packageInfo = ApplicationContext?.PackageManager?.GetPackageInfo(ApplicationContext?.PackageName, 0);
#pragma warning restore CS0618 // Type or member is obsolete
                // From Android P the 64-bit LongVersionCode replaces the deprecated VersionCode.
                // Example: a server Version of "42" against an installed code of 41 shows the
                // dialog, while 42 against 42 does not.
                var versionCode = Build.VERSION.SdkInt >= BuildVersionCodes.P ? packageInfo?.LongVersionCode : packageInfo?.VersionCode;
                // Version must parse as an integer; a value like "1.2.3" throws FormatException,
                // which the outer catch turns into the error dialog. If package info is
                // unavailable, versionCode is null and the comparison is false, so no dialog
                // appears.
                if (_latestUpdate != null && int.Parse(_latestUpdate.Version) > versionCode)
                {
                    try
                    {
                        Java.IO.File file = new Java.IO.File(DownloadFilePath);
                        // Any earlier download is removed, so the existence check in InstallUpdate
                        // can only pass for a file written by the new download.
                        if (file.Exists())
                            file.Delete();
                        var alert = new Android.App.AlertDialog.Builder(this);
                        alert.SetTitle("Update Available");
                        alert.SetMessage($"App Update Available to {_latestUpdate.ShortVersion}");
                        alert.SetPositiveButton("Install Now", InstallUpdate);
                        // A mandatory update gets only the install button, and back-press or
                        // outside-touch cancel is turned off below, so the dialog cannot be
                        // dismissed.
                        if (!_latestUpdate.MandatoryUpdate)
                        {
                            alert.SetNegativeButton("Install Later", (sender, args) => { });
                        }

                        alert.SetCancelable(false);
                        var dialog = alert.Create();
                        dialog?.SetCanceledOnTouchOutside(false);
                        dialog?.Show();
                    }
                    catch (Exception ex)
                    {
                        Android.App.AlertDialog dialog = new Android.App.AlertDialog.Builder(this).Create();
                        dialog?.SetMessage(ex.Message);
                        dialog?.SetCanceledOnTouchOutside(true);
                        dialog?.Show();
                    }
                }
            }
            catch (Exception ex)
            {
                Android.App.AlertDialog dialog = new Android.App.AlertDialog.Builder(this).Create();
                dialog?.SetMessage("Error During Update Check. Please try again later " + ex);
                dialog?.SetCanceledOnTouchOutside(true);
                dialog?.Show();
            }
        }

        /// <summary>
        /// Handler for the Install Now button. It shows a non-cancelable progress dialog, starts an
        /// asynchronous download to DownloadFilePath and leaves the install steps to the completion
        /// handler.
        /// </summary>
        private void InstallUpdate(object sender, DialogClickEventArgs e)
        {
            using (var progressDialog = new Android.App.AlertDialog.Builder(this))
            {

                progressDialog.SetMessage("Downloading Update, Please Wait...");
                progressDialog.SetCancelable(false);
                var dialog = progressDialog.Create();
                dialog?.SetCanceledOnTouchOutside(false);
                dialog?.Show();

                using var webClient = new WebClient();
                webClient.DownloadFileCompleted += async (_, _) =>
                {
                    // The handler ignores the event arguments, so success is judged only by
                    // whether the file exists at the path.
                    if (!File.Exists(DownloadFilePath))
                    {
                        dialog?.Hide();
                        Acr.UserDialogs.UserDialogs.Instance.Toast("Download Failed!");
                        return;
                    }
                    
                    var intent = new Intent(Intent.ActionInstallPackage);
                    // These flags pass URI permissions to the installer activity, which must read
                    // the package through the URI below.
                    intent.AddFlags(ActivityFlags.GrantReadUriPermission);
                    intent.AddFlags(ActivityFlags.GrantWriteUriPermission);
                    intent.AddFlags(ActivityFlags.GrantPersistableUriPermission);
                    var file = new Java.IO.File(DownloadFilePath);
                    var uri = Build.VERSION.SdkInt >= BuildVersionCodes.N ? AndroidX.Core.Content.FileProvider.GetUriForFile(ApplicationContext, ApplicationContext?.PackageName + ".provider", file) : Uri.FromFile(file);
                    intent.SetDataAndType(uri, "application/vnd.android.package-archive");
                    // The user is logged out through App.Logout before the installer is launched.
                    await App.Current.Logout(true);
                    dialog?.Hide();
                    webClient.Dispose();
                    StartActivity(intent);
                };

                try
                {
                    // Only synchronous failures, such as a malformed URL, reach this catch; errors
                    // during the transfer show up only through the completion handler.
                    webClient.DownloadFileAsync(new System.Uri(_latestUpdate.DownloadUrl), DownloadFilePath);
                }
                catch (Exception ex)
                {
                    dialog?.Hide();
                    Acr.UserDialogs.UserDialogs.Instance.Toast(ex.Message);
                }
            }
        }


    }
}
