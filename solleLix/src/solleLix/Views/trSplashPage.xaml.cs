/*
 * Runs the app's splash screen: it picks a splash image by app name, asks the platform network
 * service to switch wifi on, then keeps checking permissions and running setup, login and
 * connection-type initialization until they pass, and finally opens the login page. The
 * constructor starts this chain through the async void trOnFormLoad without awaiting it.
 * trPermissionCtrl calls trCheckPermission, which reports success or failure in a clsResponse, and
 * retries on any failure. _trCheckPermission performs the same checks but isolates each
 * initialization step.
 */
using System;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Threading.Tasks;
using obleRex;
using System.Collections.Generic;

namespace solleLix.Views
{

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class trSplashPage : ContentPage
    {
        /// <summary>
        /// Both statuses start as Unknown in the constructor; only the read status is later
        /// overwritten, by _trCheckPermission.
        /// </summary>
        PermissionStatus permissionStorageWrite;
        PermissionStatus permissionStorageRead;

        public trSplashPage()
        {
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, false);
            permissionStorageWrite = PermissionStatus.Unknown;
            permissionStorageRead = PermissionStatus.Unknown;

            // trOnFormLoad is async void, so the constructor returns before the wifi call and
            // permission checks have finished.
            trOnFormLoad();
        }

        async private void trOnFormLoad()
        {
            trCheckSplash();
            DependencyService.Get<Services.INetwork>().trWifiCtrl("yes");
            await trPermissionCtrl();
        }

        private void trCheckSplash()
        {
            // The image source is set on the main thread because it changes a UI element.
            Device.BeginInvokeOnMainThread(() =>
            {
                if (g1AppCore.strAppName == "onePayCMS")
                {
                    trSplashIV.Source = "splash_onepay.png";
                }
                else
                {
                    trSplashIV.Source = "splash_cms.png";
                }
            });
        }

        private async Task trCheckConnType()
        {
            string strMsg = string.Empty;
            // If the connection-type info does not begin with "Done:", wifi is forced and the
            // choice is recorded in g1AppCore.strNetworkConnType.
            if (!g1ConnType.trGetConnTypeInfo().StartsWith("Done:"))
            {
                await g1ConnType.trConnTypeCtrl("wifi");
                g1AppCore.strNetworkConnType = "wifi";
            }
        }

        private async Task trPermissionCtrl()
        {
            clsResponse response = await trCheckPermission();
            g1Util.trDebug(string.Format("check permission : {0}", response.status));
            // On OK the login page is pushed on the main thread; this is the only path that leaves
            // the splash page.
            if (response.status == eResStatus.OK)
            {
                Device.BeginInvokeOnMainThread(async () =>
                {
                    await Navigation.PushAsync(new trLoginPage());
                });
            }
            else
            {
                // On any error the whole check, including every initialization call, runs again
                // after 1.5 seconds; there is no retry limit, so the page waits until every check
                // passes.
                await Task.Delay(1500);
                await trPermissionCtrl();
            }
        }

        private async Task<clsResponse> trCheckPermission()
        {
            clsResponse response = new clsResponse();
            List<string> lstErr = new List<string>();

            try
            {

                // Phone permission is checked before storage write, and the first one not granted
                // returns at once, so initialization only runs once both are granted.
                PermissionStatus permissionPhone = await g1AppCore.trCheckPermissionPhone();
                if (permissionPhone != PermissionStatus.Granted)
                {
                    response.status = eResStatus.ERR;
                    response.errMsg = @"Phone permission not granted.";
                    return response;
                }

                PermissionStatus permissionWrite = await g1AppCore.trCheckPermissionStorageWrite();
                if (permissionWrite != PermissionStatus.Granted)
                {
                    response.status = eResStatus.ERR;
                    response.errMsg = @"Storage permission not granted.";
                    return response;
                }

                // All three initializations run even if an earlier one reports "Error:", so a
                // single response can carry several messages.
                string strRes = g1SetupCore.trSetupInit();
                if (strRes.StartsWith("Error:"))
                {
                    lstErr.Add(strRes);
                }

                strRes = g1Login.trLoginInit();
                if (strRes.StartsWith("Error:"))
                {
                    lstErr.Add(strRes);
                }

                strRes = g1ConnType.trConnTypeInit();

                if (strRes.StartsWith("Error:"))
                {
                    lstErr.Add(strRes);
                }
                else
                {
                    // The connection type is checked only when its initialization did not report
                    // an error.
                    await trCheckConnType();
                }

                // Collected errors are joined with newlines; for example, failed setup and login
                // inits give "Error: a\nError: b".
                if (lstErr.Count > 0)
                {
                    response.status = eResStatus.ERR;
                    response.errMsg = string.Join("\n", lstErr.ToArray());
                    return response;
                }

                response.status = eResStatus.OK;
                return response;
            }
            catch (Exception ex)
            {
                response.status = eResStatus.ERR;
                response.errMsg = @"Exception: " + ex.Message;
                return response;
            }
        }

        /// <summary>
        /// Same checks as trCheckPermission, but each initialization has its own try/catch, so one
        /// that throws is recorded with its own prefix and the later ones still run.
        /// </summary>
        private async Task<clsResponse> _trCheckPermission()
        {
            clsResponse response = new clsResponse();
            List<string> lstErr = new List<string>();
            string strRes = string.Empty;

            try
            {
                PermissionStatus permissionPhone = await g1AppCore.trCheckPermissionPhone();
                if (permissionPhone != PermissionStatus.Granted)
                {
                    response.status = eResStatus.ERR;
                    response.errMsg = @"Phone permission not granted.";
                    return response;
                }

                PermissionStatus permissionWrite = await g1AppCore.trCheckPermissionStorageWrite();
                if (permissionWrite != PermissionStatus.Granted)
                {
                    response.status = eResStatus.ERR;
                    response.errMsg = @"Storage permission not granted.";
                    return response;
                }


                // add setup init first 
                try
                {
                    strRes = g1SetupCore.trSetupInit();
                    if (strRes.StartsWith("Error:"))
                    {
                        lstErr.Add(strRes);
                    }

                }
                catch (Exception ex)
                {
                    lstErr.Add(string.Format("ExcSetupInit: {0}", ex.Message));
                }


                try
                {
                    strRes = g1Login.trLoginInit();
                    if (strRes.StartsWith("Error:"))
                    {
                        lstErr.Add(strRes);
                    }

                }
                catch (Exception ex)
                {
                    lstErr.Add(string.Format("ExcG1LoginInit: {0}", ex.Message));
                }

                try
                {
                    strRes = g1ConnType.trConnTypeInit();

                    if (strRes.StartsWith("Error:"))
                    {
                        lstErr.Add(strRes);
                    }
                    else
                    {
                        await trCheckConnType();
                    }

                }
                catch (Exception ex)
                {
                    lstErr.Add(string.Format("ExcConnTypeInit: {0}", ex.Message));
                }

                // The storage-read status is stored in the field whatever the earlier errors were,
                // and it does not affect the returned status.
                PermissionStatus permissionRead = await g1AppCore.trCheckPermissionStorageRead();
                permissionStorageRead = permissionRead;

                if (lstErr.Count > 0)
                {
                    response.status = eResStatus.ERR;
                    response.errMsg = string.Join("\n", lstErr.ToArray());
                    return response;
                }

                response.status = eResStatus.OK;
                return response;
            }
            catch (Exception ex)
            {
                // Only a throw from the permission checks or the read-status call reaches here,
                // since each initialization catches its own exceptions.
                response.status = eResStatus.ERR;
                response.errMsg = @"Exc: " + ex.Message;
                return response;
            }
        }
    }
}
