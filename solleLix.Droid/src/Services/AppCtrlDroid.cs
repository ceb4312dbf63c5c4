/*
 * Android side of the app-control interface: reports the OS API level and release string, the
 * package name and version code, and can shut the app down. Each value is read from the platform
 * on every call and nothing is cached.
 */
using Android;
using Android.Media;
using Android.Content;
using Xamarin.Forms;
using Java.Interop;
using Android.Net.Wifi;
using Android.OS;
using Java.Lang;
using Android.Net;
using Plugin.CurrentActivity;


namespace solleLix.Droid.Services
{
    class AppCtrlDroid : solleLix.Services.IAppCtrl
    {
        public void trCloseApp()
        {
            var aActivity = CrossCurrentActivity.Current.Activity;
            // Closes this activity and the ones below it in the same task, then ends the process.
            aActivity.FinishAffinity();
            Android.OS.Process.KillProcess(Android.OS.Process.MyPid());
            JavaSystem.Exit(0);
        }

        public int trGetDevVer()
        {
            return (int)Android.OS.Build.VERSION.SdkInt;
        }

        public string trGetAppVer()
        {
            // Returns the integer version code as text, e.g. "12", not the user-facing version
            // name.
            return global::Android.App.Application.Context.ApplicationContext.PackageManager.GetPackageInfo(global::Android.App.Application.Context.ApplicationContext.PackageName, 0).VersionCode.ToString();

        }

        public string trGetAppPackage()
        {
            return Android.App.Application.Context.ApplicationContext.PackageName;
        }

        public string GetDevVersion()
        {
            return Android.OS.Build.VERSION.Release;
        }
    }
}
