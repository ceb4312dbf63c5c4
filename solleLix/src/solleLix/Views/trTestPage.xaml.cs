/*
 * Shows a report web page from one of two hosts on a local network, with notification, reload and
 * logout icons, an error panel and an in-page alert box. A load runs trOnFormLoad, which resets
 * the default UI, applies setup flags and calls trLoadRpt; that clears cookies, checks
 * connectivity and points the WebView at the report. Each Navigated event checks a report URL's
 * status, then starts a one-second poll that shows either the report or the error panel. The
 * fields isDismiss, isLost, isFirstLoad and intNavCount are shared by loads and polls and decide
 * when a poll stops and what it shows once.
 */
using System;
using System.Linq;
using System.Threading.Tasks;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;

using solleLix.Services;
using System.Timers;

using obleRex;

using System.Net.Sockets;
using System.Net.NetworkInformation;

namespace solleLix.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class trTestPage : ContentPage
    {
        /// <summary>
        /// isDismiss is set when the page disappears and cleared at each load, and it stops running
        /// polls; isLost keeps the connection-lost panel from being shown more than once per load;
        /// isReloadWeb is set by the reload button and cleared inside trLoadRpt.
        /// </summary>
        bool isDismiss, isReloadWeb, isLost;

        System.Timers.Timer trTimerT = new System.Timers.Timer();

        /// <summary>
        /// Last host suffix passed to trLoadRpt, so the reload button reloads the same host.
        /// </summary>
        string strSelIp = string.Empty;
        bool isFirstLoad = true;
        /// <summary>
        /// Raised on each Navigated event; a poll keeps running only while its captured value still
        /// equals this counter.
        /// </summary>
        int intNavCount = 0;
        string strAlertAct = string.Empty;

        public trTestPage()
        {
			InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, false);

            var trNotificationTGR = new TapGestureRecognizer();
            trNotificationTGR.Tapped += trNotificationCtrl_Tapped;
            trNotificationIV.GestureRecognizers.Add(trNotificationTGR);

            var trReloadTGR = new TapGestureRecognizer();
            trReloadTGR.Tapped += trReloadCtrl_Tapped;
            trReloadIV.GestureRecognizers.Add(trReloadTGR);

            var trLogoutTGR = new TapGestureRecognizer();
            trLogoutTGR.Tapped += trLogoutCtrl_Tapped;
            trLogoutIV.GestureRecognizers.Add(trLogoutTGR);

            //Timer
            trTimerT = new System.Timers.Timer();
            // Ticks every 1000 ms once trTimerCtrl("yes") starts it in OnAppearing.
            trTimerT.Interval = 1000;

            // The page opens on the host ending in 72, the same load the tr72 button runs.
            trOnFormLoad("72");
        }

        /// <summary>
        /// The order matters: the default UI hides everything before the setup flags and the report
        /// load turn parts back on.
        /// </summary>
        void trOnFormLoad(string strOpt)
        {
            trLoadDefUI();
            trLoadSetup();
            trLoadRpt(strOpt);
        }

        protected override void OnAppearing()
        {
            try
            {
                // Exceptions from starting the timer are swallowed so the page still appears.
                trTimerCtrl("yes");
            }
            catch (Exception)
            {
            }

            base.OnAppearing();
        }

        protected override void OnDisappearing()
        {
            // Set before the timer stops so any running poll or pending load sees it and stops on
            // its next check.
            isDismiss = true;
            try
            {
                trTimerCtrl("no");
            }
            catch (Exception)
            {
            }

            base.OnDisappearing();
        }

        protected override bool OnBackButtonPressed()
        {
            // The prompt is awaited on the main thread, while true is returned at once so the
            // system back action is always consumed; the app closes only on OK.
            Device.BeginInvokeOnMainThread(async () =>
            {
                var action = await this.DisplayAlert("Exit", "Are you sure you want to exit app?", "OK", "Cancel");
                if (action == true)
                {
                    DependencyService.Get<IAppCtrl>().trCloseApp();
                }
            });

            return true;
        }

        #region Function
        void trLoadDefUI()
        {
            // Hides the spinner, container, notification icon, error panel and every part of the
            // alert box, and shows only the WebView.
            trLoadingViCtrl("no");

            trContainerViCtrl("no");

            trNotificationViCtrl("no");

            trReportViCtrl("yes");

            trErrViCtrl("no");

            trAlertViCtrl("no");
            trAlertGridViCtrl("no");
            trAlertOKViCtrl("no");
            trAlertCancelViCtrl("no");
        }

        void trLoadSetup()
        {
            // Only the exact string "yes" enables the icon; any other value, including null, hides
            // it.
            if (g1SetupCore.strUMenuNotificationEn == "yes")
            {
                trNotificationViCtrl("yes");
            }
            else
            {
                trNotificationViCtrl("no");
            }

            // The alert frame width comes from setup rather than from the XAML layout.
            trAlertF.WidthRequest = g1SetupCore.intMsgAlertWidth;
        }

        void trLoadRpt(string strOpt)
        {
            // Stored before the posted work runs, so a reload during a pending load still uses the
            // newest host.
            strSelIp = strOpt;
            Device.BeginInvokeOnMainThread(async () =>
            {
                //UI
                trContainerViCtrl("no");

                // The label shows the host as a local-network prefix plus strOpt; for "73" it ends
                // in ".73".
                trIpLB.Text = "192.168.0." + strOpt;

                isDismiss = false;
                isLost = false;
                // Resetting these three flags lets the next poll show the report once and the
                // lost-connection panel once for this load.
                isFirstLoad = true;

                // Clearing cookies runs off the main thread and is awaited, so the new page never
                // loads with the old session's cookies.
                await Task.Run(() =>
                {
                    DependencyService.Get<IWeb>().trClearCookies();
                });

                isReloadWeb = false;

                // isDismiss is checked again because the page may have disappeared while the
                // cookie clear was awaited.
                if (isDismiss == false)
                {
                    if (g1DataSync.isOnline() == true)
                    {
                        //unsubscribe event
                        trReportWV.Navigated -= trReportWV_Navigated;
                        // Removing the handler before adding it keeps it attached at most once,
                        // however many loads run.
                        await Task.Delay(300);

                        //subscribe event
                        trReportWV.Navigated += trReportWV_Navigated;

                        // The host part follows strOpt the same way as the label, and the query
                        // asks the server to hide its logout control and serve the mobile layout.
                        trReportWV.Source = "http://192.168.0." + strOpt + "/1station/index.cgi?mId=MERCHANT_ID_PLACEHOLDER&mPass=MERCHANT_PASSWORD_PLACEHOLDER&logoutHide=yes&mobile=yes";

                        // The report view is placed in the container at once; the Navigated
                        // handler later replaces it with the error panel if the page fails.
                        trContainerCtrl("ok", "", "");
                    }
                    else
                    {
                        trContainerCtrl("nok", "Error", "Connection lost, please try again!");
                    }
                }
            });
        }
        #endregion

        #region UI
        /// <summary>
        /// Runs on the calling thread, unlike the container, report and error toggles, which post
        /// to the main thread.
        /// </summary>
        void trLoadingViCtrl(string strOpt)
        {
            if (strOpt == "yes")
            {
                trLoadingAI.IsRunning = true;
                trLoadingCV.IsVisible = true;
            }
            else
            {
                trLoadingAI.IsRunning = false;
                trLoadingCV.IsVisible = false;
            }
        }

        void trContainerViCtrl(string strOpt)
        {
            // Posted to the main thread, so the change happens after the current handler returns,
            // not at the call.
            Device.BeginInvokeOnMainThread(() =>
            {
                if (strOpt == "yes")
                {
                    trContainerG.IsVisible = true;
                }
                else
                {
                    trContainerG.IsVisible = false;
                }
            });

        }

        void trNotificationViCtrl(string strOpt)
        {
            if (strOpt == "yes")
            {
                // Any value other than "yes" clears the image and disables tapping, so a hidden
                // icon cannot be tapped.
                trNotificationIV.Source = "ic_notification";
                trNotificationIV.IsEnabled = true;
            }
            else
            {
                trNotificationIV.Source = "";
                trNotificationIV.IsEnabled = false;
            }
        }

        void trReportViCtrl(string strOpt)
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                if (strOpt == "yes")
                {
                    trReportWV.IsVisible = true;
                }
                else
                {
                    trReportWV.IsVisible = false;
                }
            });

        }

        void trErrViCtrl(string strOpt)
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                if (strOpt == "yes")
                {
                    trErrSL.IsVisible = true;
                }
                else
                {
                    trErrSL.IsVisible = false;
                }
            });

        }

        void trAlertViCtrl(string strOpt)
        {
            if (strOpt == "yes")
            {
                trAlertCV.IsVisible = true;
            }
            else
            {
                trAlertCV.IsVisible = false;
            }

        }

        void trAlertGridViCtrl(string strOpt)
        {
            if (strOpt == "yes")
            {
                trAlertG.IsVisible = true;
            }
            else
            {
                trAlertG.IsVisible = false;
            }
        }

        void trAlertOKViCtrl(string strOpt)
        {
            if (strOpt == "yes")
            {
                trAlertOKBut.IsVisible = true;
            }
            else
            {
                trAlertOKBut.IsVisible = false;
            }
        }

        void trAlertCancelViCtrl(string strOpt)
        {
            if (strOpt == "yes")
            {
                trAlertCancelBut.IsVisible = true;
            }
            else
            {
                trAlertCancelBut.IsVisible = false;
            }
        }
        #endregion

        #region Control
        /// <summary>
        /// Clears the container and adds back exactly one child: the WebView for "ok", or the error
        /// panel for any other option.
        /// </summary>
        void trContainerCtrl(string strOpt, string strTitle, string strMsg)
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                trContainerG.Children.Clear();
                if (strOpt == "ok")
                {
                    // Row 0 with span 1 puts the single child in the container's first row.
                    Grid.SetRow(trReportWV, 0);
                    Grid.SetRowSpan(trReportWV, 1);

                    trErrViCtrl("no");
                    trReportViCtrl("yes");

                    trContainerG.Children.Add(trReportWV);
                }
                else
                {
                    // Runs inside this posted block, so it queues another main-thread pass; the
                    // error panel is added after this Clear.
                    trErrCtrl(strTitle, strMsg);
                }
            });

        }

        void trErrCtrl(string strTitle, string strMsg)
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                //message
                trErrTitleLB.Text = strTitle;

                // A null or empty message hides the message label, leaving only the title.
                if (string.IsNullOrEmpty(strMsg) == false)
                {
                    trErrMsgLB.Text = strMsg;
                    trErrMsgLB.IsVisible = true;
                }
                else
                {
                    trErrMsgLB.IsVisible = false;
                }

                Grid.SetRow(trErrSL, 0);
                Grid.SetRowSpan(trErrSL, 1);

                trReportViCtrl("no");
                trErrViCtrl("yes");

                trContainerG.Children.Add(trErrSL);

                // Only the error path shows the container here; on the "ok" path it becomes
                // visible at the end of the Navigated handler.
                trContainerViCtrl("yes");
            });
        }

        // alert
        async public void trAMsgCtrl(string strOpt, string strAct, string strTitle, string strMsg, string strMsgServer, int intTimer)
        {
            // Stores the action name for this alert.
            strAlertAct = strAct;

            //option
            if (intTimer > 0)
            {
                trAlertGridViCtrl("no");
            }
            else if (strAct == "err" || strAct == "ok")
            {
                // Children are cleared before they are added again so buttons never appear twice
                // in the grid.
                trAlertG.Children.Clear();

                Grid.SetColumn(trAlertOKBut, 0);
                Grid.SetColumnSpan(trAlertOKBut, 2);

                trAlertCancelViCtrl("no");
                trAlertOKViCtrl("yes");
                trAlertGridViCtrl("yes");

                trAlertG.Children.Add(trAlertOKBut);
            }
            else
            {
                trAlertG.Children.Clear();

                Grid.SetColumn(trAlertCancelBut, 0);
                Grid.SetColumn(trAlertOKBut, 1);

                trAlertCancelViCtrl("yes");
                trAlertOKViCtrl("yes");
                trAlertGridViCtrl("yes");

                trAlertG.Children.Add(trAlertCancelBut);
                trAlertG.Children.Add(trAlertOKBut);
            }

            //message
            if (string.IsNullOrEmpty(strTitle) == false)
            {
                trAlertTitleLB.Text = strTitle;
                trAlertTitleLB.IsVisible = true;
            }
            else
            {
                trAlertTitleLB.IsVisible = false;
            }

            if (string.IsNullOrEmpty(strMsg) == false)
            {
                trAlertMsgLB.Text = strMsg;

                trAlertMsgLB.IsVisible = true;
            }
            else
            {
                trAlertMsgLB.IsVisible = false;
            }

            if (string.IsNullOrEmpty(strMsgServer) == false)
            {
                trAlertMsgServerLB.Text = strMsgServer;

                trAlertMsgServerLB.IsVisible = true;
            }
            else
            {
                trAlertMsgServerLB.IsVisible = false;
            }

            // Only "ok", "nok" and "war" change the icon; any other value keeps the image from the
            // previous alert.
            if (strOpt == "ok")
            {
                trAlertIV.Source = "ic_ok.png";
            }
            else if (strOpt == "nok")
            {
                trAlertIV.Source = "ic_nok.png";
            }
            else if (strOpt == "war") // warning
            {
                trAlertIV.Source = "ic_war.png";
            }

            trAlertViCtrl("yes");

            //option
            if (intTimer > 0)
            {
                // intTimer is in milliseconds; for example, 2000 hides the alert about two seconds
                // after it is shown.
                await Task.Delay(intTimer);
                trAlertViCtrl("no");
            }
        }

        void trAlertOKBut_Execution()
        {
            string strErr = string.Empty;

            // Closing only hides the alert view; title, message and buttons stay set until the
            // next trAMsgCtrl call.
            trAlertViCtrl("no");
        }

        void trAlertCancelBut_Clicked(object sender, EventArgs e)
        {
            // The button is disabled only while the hide runs, since that runs synchronously.
            trAlertCancelBut.IsEnabled = false;
            trAlertViCtrl("no");

            trAlertCancelBut.IsEnabled = true;
        }

        void trAlertOKBut_Clicked(object sender, EventArgs e)
        {
            trAlertOKBut.IsEnabled = false;
            trAlertOKBut_Execution();

            trAlertOKBut.IsEnabled = true;
        }

        void trTimerT_Elapsed(object sender, ElapsedEventArgs e)
        {
            // Elapsed fires on a thread-pool thread, so any UI work in this handler must be posted
            // to the main thread.
            Device.BeginInvokeOnMainThread(async () =>
            {
            });
        }

        void trTimerCtrl(string strOpt)
        {
            if (strOpt == "yes")
            {
                // Starting subscribes the Elapsed handler and stopping unsubscribes it, so the
                // handler runs only while the page is shown.
                trTimerT.Enabled = true;
                trTimerT.Start();

                trTimerT.Elapsed += trTimerT_Elapsed;
            }
            else
            {
                trTimerT.Stop();
                trTimerT.Enabled = false;

                trTimerT.Elapsed -= trTimerT_Elapsed;
            }
        }

        void trNotificationCtrl_Tapped(object sender, EventArgs e)
        {
            trNotificationIV.IsEnabled = false;

            trNotificationIV.IsEnabled = true;
        }

        void trReloadCtrl_Tapped(object sender, EventArgs e)
        {
            trReloadIV.IsEnabled = false;
            // Reloads the current page in place, without clearing cookies or resetting the load
            // flags as trLoadRpt does.
            trReportWV.Reload();

            trReloadIV.IsEnabled = true;
        }

        async void trLogoutCtrl_Tapped(object sender, EventArgs e)
        {
            // The icon stays disabled while the confirm prompt is open, so a second tap cannot
            // open another prompt.
            trLogoutIV.IsEnabled = false;

            var action = await this.DisplayAlert("Logout", "Are you sure you want to log out of this account?", "OK", "Cancel");
            if (action == true)
            {
                //clean user
                g1DataSync.trUserRecordRemove();

                g1AppCore.trThemeRecordRemove();
                g1AppCore.trMacTypeRecordRemove();

                //session
                g1Login.trLoginDrop();
                vellaNix.dtMercInfo = new System.Data.DataTable();
                vellaNix.strMercId = string.Empty;
                vellaNix.strMercPass = string.Empty;
                vellaNix.strMercHid = string.Empty;

                //remove Back
                var originalRootPage = Application.Current.MainPage.Navigation.NavigationStack.Last();

                // redirect to login page
                await Application.Current.MainPage.Navigation.PushAsync(new trLoginPage() { });

                //remove Back
                Application.Current.MainPage.Navigation.RemovePage(originalRootPage);
            }

            trLogoutIV.IsEnabled = true;
        }

        async void trReportWV_Navigated(object sender, WebNavigatedEventArgs e)
        {
            string strMsg = string.Empty;

            // report
            int intErr = 0;

            // The awaited continuation sets intErr and strMsg before the branch below reads them;
            // 400, 401, 403, 404, 500 and 502 count as errors, and any other status as success.
            await g1AppCore.trCheckUrl(g1SetupCore.strRptUrlMain + "index.cgi?mId=" + vellaNix.strMercId + "&mPass=" + vellaNix.strMercPass + "&logoutHide=yes").ContinueWith(t =>
            {
                g1Util.trDebug(string.Format("t Result : {0}", t.Result));

                if (t.Result == 400)
                {
                    intErr = 1;

                    strMsg = "Bad Request";
                }
                else if (t.Result == 401)
                {
                    intErr = 1;

                    strMsg = "Unauthorized";
                }
                else if (t.Result == 403)
                {
                    intErr = 1;

                    strMsg = "Forbidden";
                }
                else if (t.Result == 404)
                {
                    intErr = 1;

                    strMsg = "Page not found";
                }
                else if (t.Result == 500)
                {
                    intErr = 1;

                    strMsg = "Internal Server Error";
                }
                else if (t.Result == 502)
                {
                    intErr = 1;

                    strMsg = "Bad Gateway";
                }
                else
                {
                    intErr = 0;
                }

                // The status is appended to the text, so 404 gives "Page not found (404)"; a
                // success status is appended too, but that text is not shown.
                strMsg += " (" + t.Result + ")";
            });

            // An error from the URL check shows the error panel at once; otherwise a one-second
            // poll decides the view from the navigation result and connectivity.
            if (intErr == 0)
            {
                // Only the timer of the latest navigation keeps running.
                int intNav = ++intNavCount;
                Device.StartTimer(TimeSpan.FromSeconds(1), () =>
                {
                    //init
                    intErr = 0;

                    // Returning false ends Device.StartTimer, so a dismissed page or a newer
                    // navigation stops this poll.
                    if (isDismiss == true || intNav != intNavCount)
                    {
                        return false; //stop here
                    }

                    trLoadingViCtrl("no");

                    // Failure, Cancel and Timeout are errors and Success is not; e.Result is fixed
                    // for this event, so only connectivity can change between ticks.
                    if (e.Result == WebNavigationResult.Failure)
                    {
                        intErr = 1;
                    }
                    else if (e.Result == WebNavigationResult.Cancel)
                    {
                        intErr = 1;
                    }
                    else if (e.Result == WebNavigationResult.Success)
                    {
                        intErr = 0;
                    }
                    else if (e.Result == WebNavigationResult.Timeout)
                    {
                        intErr = 1;
                    }

                    if (obleRex.g1DataSync.isOnline() == false)
                    {
                        intErr = 1;
                    }

                    // On error the poll stops for good; a new load or navigation is needed before
                    // the report can come back.
                    if (intErr > 0)
                    {
                        //avoid call more than 1
                        if (isLost == false)
                        {
                            isLost = true;

                            trLoadingViCtrl("no");
                            trContainerCtrl("nok", "Error", "Connection lost, please try again!");
                        }
                        return false; //stop here
                    }
                    else
                    {
                        // isFirstLoad makes a success show the report once, and later ticks keep
                        // polling without rebuilding the container.
                        if (isFirstLoad == true)
                        {
                            isFirstLoad = false;

                            trContainerCtrl("ok", "", "");
                        }
                    }

                    // Returning true schedules the next tick one second later.
                    return true;
                });
            }
            else
            {
                trLoadingViCtrl("no");
                trContainerCtrl("nok", "Error", strMsg);
            }

            //run local script
            await trReportWV.EvaluateJavaScriptAsync("alert('Hello from C#!');");


            // Shows the container after either branch has queued its content, so an empty grid
            // does not flash first.
            trContainerViCtrl("yes");
        }

        void trReloadBut_Clicked(object sender, EventArgs e)
        {
            trReloadBut.IsEnabled = false;

            isReloadWeb = true;
            // The reload is posted to the main thread and repeats the full load for strSelIp,
            // including the cookie clear.
            Device.BeginInvokeOnMainThread(() =>
            {
                trOnFormLoad(strSelIp);
            });

            trReloadBut.IsEnabled = true;
        }

        void tr72But_Clicked(object sender, EventArgs e)
        {
            // The button is re-enabled as soon as trOnFormLoad returns; the report load itself
            // finishes later on the main thread.
            tr72But.IsEnabled = false;

            trOnFormLoad("72");

            tr72But.IsEnabled = true;
        }

        void tr73But_Clicked(object sender, EventArgs e)
        {
            tr73But.IsEnabled = false;

            // Same as the tr72 button but loads the host ending in 73, which becomes strSelIp for
            // later reloads.
            trOnFormLoad("73");

            tr73But.IsEnabled = true;
        }
        #endregion
    }
}
