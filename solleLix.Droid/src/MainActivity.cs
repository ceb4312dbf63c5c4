/*
 * Starts the Android app. OnCreate initialises Xamarin.Essentials, the current-activity plugin and
 * Xamarin.Forms, registers a Wi-Fi state receiver for the activity's lifetime, registers the Droid
 * service implementations with DependencyService and then loads the shared App. Permission results
 * that reach the activity are passed to both permission libraries.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Net.Wifi;
using Android.OS;
using Android.Runtime;
using Plugin.CurrentActivity;
using solleLix.Droid.Services;
using Xamarin.Forms;

namespace solleLix.Droid
{
    /// <summary>
    /// The listed configuration changes are handled by the activity itself, so rotating or resizing
    /// the screen keeps this activity and its loaded Forms app instead of recreating them.
    /// </summary>
    [Activity(Label = "solleLix", Theme = "@style/Theme.AppCompat.Light.NoActionBar", MainLauncher = true,
        ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation | ConfigChanges.UiMode | ConfigChanges.ScreenLayout | ConfigChanges.SmallestScreenSize)]
    public class MainActivity : Xamarin.Forms.Platform.Android.FormsAppCompatActivity
    {
        WifiStateChangeReceiver wifiReceiver;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            Xamarin.Essentials.Platform.Init(this, savedInstanceState);
            CrossCurrentActivity.Current.Init(this, savedInstanceState);
            Forms.Init(this, savedInstanceState);

            wifiReceiver = new WifiStateChangeReceiver();
            RegisterReceiver(wifiReceiver, new IntentFilter(WifiManager.WifiStateChangedAction));

            // These registrations come before LoadApplication because App's constructor and its
            // first page can resolve services through DependencyService.
            DependencyService.Register<AppCtrlDroid>();
            DependencyService.Register<DirectoryDroid>();
            DependencyService.Register<HardwareInfoDroid>();
            DependencyService.Register<ImgDroid>();
            DependencyService.Register<KeyboardDroid>();
            DependencyService.Register<NetworkConnectivityDroid>();
            DependencyService.Register<QrServiceDroid>();
            DependencyService.Register<ShareServiceDroid>();
            DependencyService.Register<StatusBarDroid>();
            DependencyService.Register<WebDroid>();

            LoadApplication(new App());
        }

        protected override void OnDestroy()
        {
            UnregisterReceiver(wifiReceiver);
            base.OnDestroy();
        }

        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Permission[] grantResults)
        {
            Xamarin.Essentials.Platform.OnRequestPermissionsResult(requestCode, permissions, grantResults);
            // Each library tracks its own pending requests, so each one is given the result.
            Plugin.Permissions.PermissionsImplementation.Current.OnRequestPermissionsResult(requestCode, permissions, grantResults);
            base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
        }
    }
}
