using System;
using System.IO;
using System.Diagnostics;
using System.Data;
using System.Text;
using System.Threading.Tasks;
using System.Timers;
using System.Runtime.CompilerServices;
using System.Linq;
using System.Net.Http;
using System.Web;
using System.Collections.Specialized;

using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Newtonsoft.Json;

using obleRex;
using solleLix.Services;

namespace solleLix.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class trMainPage : ContentPage
    {
        /// <summary>
        /// Set to true by trLoadRpt; the first successful poll tick after a navigation puts the web
        /// view into the container and clears it, so later ticks don't rebuild the grid.
        /// </summary>
        bool isFirstLoad = true;
        /// <summary>
        /// Set when the page disappears and cleared by trLoadRpt; navigation polling timers stop at
        /// their next tick once it is true.
        /// </summary>
        bool isDismiss = false;
        /// <summary>
        /// Set by the reload button and cleared again when trLoadRpt starts a load.
        /// </summary>
        bool isReloadWeb = false;
        /// <summary>
        /// Ensures the "Connection lost" panel is drawn once per load, not on every failing tick;
        /// trLoadRpt resets it.
        /// </summary>
        bool isLost = false;
        /// <summary>
        /// Incremented on each Navigated event; each polling timer keeps its own number and stops
        /// when a later navigation has moved the counter past it.
        /// </summary>
        int intNavCount = 0;

        /// <summary>
        /// Action kind of the alert now shown ("err", "ok" or another value), as passed to
        /// trAMsgCtrl.
        /// </summary>
        string strAlertAct = string.Empty;

        /// <summary>
        /// Reassembly state for OnBase64DataReceived: the builder collects chunks and
        /// _expectedLength holds the total length announced by the first chunk, with 0 meaning no
        /// length received yet.
        /// </summary>
        StringBuilder _base64Builder = new StringBuilder();
        private int _expectedLength = 0;

        /// <summary>
        /// One-second timer started and stopped with the page's visibility through trTimerCtrl.
        /// </summary>
        private System.Timers.Timer trTimerT;

        /// <summary>
        /// InitializeComponent must run first because every step below uses controls declared in
        /// the XAML; the timer is created before OnAppearing can call trTimerCtrl on it.
        /// </summary>
        public trMainPage()
		{
			InitializeComponent();

            // The page draws its own header grid, so the platform navigation bar is hidden.
            NavigationPage.SetHasNavigationBar(this, false);

            var trHomeTap = new TapGestureRecognizer();
            trHomeTap.Tapped += trHomeCtrl_Tapped;
            trHomeIV.GestureRecognizers.Add(trHomeTap);

            var trNotificationTap = new TapGestureRecognizer();
            trNotificationTap.Tapped += trNotificationCtrl_Tapped;
            trNotificationIV.GestureRecognizers.Add(trNotificationTap);

            var trLogoutTap = new TapGestureRecognizer();
            trLogoutTap.Tapped += trLogoutCtrl_Tapped;
            trLogoutIV.GestureRecognizers.Add(trLogoutTap);

            trTimerT = new System.Timers.Timer();
            // Interval is in milliseconds: 1000 gives one tick per second; Elapsed is attached
            // only in trTimerCtrl.
            trTimerT.Interval = 1000;

            trOnFormLoad();
        }

        /// <summary>
        /// Resets visibility, applies setup values and starts a report load in "def" mode; the
        /// reload button calls it again to repeat the same sequence.
        /// </summary>
        private void trOnFormLoad()
        {
            trLoadDefUI();

            trLoadSetup();

            trLoadRpt("def");
        }
        #region "UI Process"
        /// <summary>
        /// Timer errors are swallowed so base.OnAppearing still runs.
        /// </summary>
        protected override void OnAppearing()
        {
            try
            {
                trTimerCtrl("yes");
            }
            catch (Exception)
            { }

            base.OnAppearing();
        }

        /// <summary>
        /// isDismiss is raised before the timer stops so navigation timers already running end on
        /// their next tick.
        /// </summary>
        protected override void OnDisappearing()
        {
            isDismiss = true;

            try
            {
                trTimerCtrl("no");
            }
            catch (Exception)
            { }

            base.OnDisappearing();
        }

        /// <summary>
        /// Returning true consumes the back press at once; the confirmation runs on the main thread
        /// afterwards and closes the app through the platform IAppCtrl service only when OK is
        /// chosen.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            Device.BeginInvokeOnMainThread(async () =>
            {
                var result = await DisplayAlert("Exit", "Are you sure you want to exit app?", "OK", "Cancel");
                if (result == true)
                {
                    DependencyService.Get<IAppCtrl>().trCloseApp();
                }
            });

            return true;
        }

        /// <summary>
        /// Starting state: the report web view is the only content marked visible, and loading,
        /// container, error and every alert part are hidden; trNotificationViCtrl("no") also
        /// rebuilds the header in its three-item layout.
        /// </summary>
        private void trLoadDefUI()
        {
            trLoadHeaderLogo();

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

        /// <summary>
        /// Only the exact value "yes" enables the notification icon and the four-column header; any
        /// other value, including empty, hides it.
        /// </summary>
        private void trLoadSetup()
        {
            if (g1SetupCore.strUMenuNotificationEn == "yes")
            {
                trNotificationViCtrl("yes");
            }
            else
            {
                trNotificationViCtrl("no");
            }

            // The alert frame width comes from setup instead of the XAML.
            trAlertF.WidthRequest = g1SetupCore.intMsgAlertWidth;
        }

        /// <summary>
        /// strMode "def" opens index.cgi with the merchant id and password in the query; any other
        /// mode opens main.cgi without a query. The body is posted to the main thread, so
        /// trLoadingViCtrl("no") at the end runs before it.
        /// </summary>
        private void trLoadRpt(string strMode)
        {
            Device.BeginInvokeOnMainThread(async () =>
            {
                g1Util.trDebug("yupyupyup");
                string strAppType = string.Empty;
                string trViewLink = string.Empty;

                // Hides the container so the previous web view or error panel is not shown while
                // the new load runs.
                trContainerViCtrl("no");
                
                // Per-load flags start fresh so the Navigated handler treats this load as new.
                isDismiss = false;
                isLost = false;
                isFirstLoad = true;
                // Cookies are cleared on a worker thread and awaited before navigating, so the new
                // request does not carry cookies from an earlier session.
                await Task.Run(() => DependencyService.Get<IWeb>().trClearCookies());

                isReloadWeb = false;

                if (isDismiss == false)
                {
                    if (g1DataSync.isOnline())
                    {
                        // The app name picks the mobileOrdApp value: "minoLiaCMS" for that app,
                        // "oneCMS" for any other.
                        if (g1AppCore.strAppName == "minoLiaCMS")
                        {
                            strAppType = "minoLiaCMS";
                        }
                        else
                        {
                            strAppType = "oneCMS";
                        }

                        if (strMode == "def")
                        {
                            // For "def" in the minoLiaCMS app the link is strRptUrlMain +
                            // "index.cgi?mId=<id>&mPass=<pass>&logoutHide=yes&mobile=yes&mobileOrdApp=minoLiaCMS".
                            trViewLink = g1SetupCore.strRptUrlMain + "index.cgi?mId=" + vellaNix.strMercId + "&mPass=" + vellaNix.strMercPass + "&logoutHide=yes&mobile=yes&mobileOrdApp=" + strAppType;
                        }
                        else
                        {
                            trViewLink = g1SetupCore.strRptUrlMain + "main.cgi";
                        }

                        g1Util.trDebug("url : " + g1SetupCore.strRptUrlMain);

                        // Removing then re-adding the Navigated handler leaves exactly one
                        // subscription however many times trLoadRpt runs.
                        trReportWV.Navigated -= trReportWV_Navigated;
                        await Task.Delay(100);
                        trReportWV.Navigated += trReportWV_Navigated;
                        trReportWV.Source = trViewLink;

                        // Unsubscribing first keeps repeated loads from stacking callbacks; the
                        // callback only writes the received string to the debug log.
                        MessagingCenter.Unsubscribe<object, string>(this, "Base64StringReceived");
                        MessagingCenter.Subscribe<object, string>(this, "Base64StringReceived", (sender, base64String) =>
                        {
                            g1Util.trDebug("base 64 img : " + base64String);
                        });
                    }
                    else
                    {
                        // Offline at load time: no navigation starts and the error panel is shown
                        // directly.
                        trContainerCtrl("nok", "Error", "Connection lost, please try again!");
                    }
                }
            });

            trLoadingViCtrl("no");
        }
        #endregion

        #region "UI Control"
        /// <summary>
        /// The logo is chosen by app name: minoLiaCMS gets ic_onepaylogo.png, every other app
        /// ic_cmslogo.png.
        /// </summary>
        private void trLoadHeaderLogo()
        {
            Device.BeginInvokeOnMainThread(()=>
            {
                if (g1AppCore.strAppName == "minoLiaCMS")
                {
                    trLogoIV.Source = "ic_onepaylogo.png";
                }
                else
                {
                    trLogoIV.Source = "ic_cmslogo.png";
                }
            });
        }
        /// <summary>
        /// Unlike most visibility helpers this one changes controls on the calling thread, so
        /// callers must already be on the main thread; "yes" shows and spins the indicator, any
        /// other value stops and hides it.
        /// </summary>
        private void trLoadingViCtrl(string strOpt)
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

        /// <summary>
        /// Like the other *ViCtrl helpers, "yes" shows and any other string hides; the change is
        /// posted to the main thread.
        /// </summary>
        private void trContainerViCtrl(string strOpt)
        {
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

        /// <summary>
        /// An empty Source clears the icon and IsEnabled=false blocks its tap; the header is then
        /// rebuilt with the same option so its column layout matches.
        /// </summary>
        private void trNotificationViCtrl(string strOpt)
        {
            Device.BeginInvokeOnMainThread(()=>
            {
                if (strOpt == "yes")
                {
                    trNotificationIV.Source = "ic_notification";
                    trNotificationIV.IsEnabled = true;
                }
                else
                {
                    trNotificationIV.Source = "";
                    trNotificationIV.IsEnabled = false;
                }
            });

            trHeaderCtrl(strOpt);
        }

        private void trReportViCtrl(string strOpt)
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

        private void trErrViCtrl(string strOpt)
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

        /// <summary>
        /// The alert helpers act on the calling thread, so they must be called from the main
        /// thread.
        /// </summary>
        private void trAlertViCtrl(string strOpt)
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

        private void trAlertGridViCtrl(string strOpt)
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

        private void trAlertOKViCtrl(string strOpt)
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

        private void trAlertCancelViCtrl(string strOpt)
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

        #region "UI Control Action"
        /// <summary>
        /// The container holds at most one child: it is cleared first, then "ok" puts the web view
        /// in row 0 and any other option routes to trErrCtrl, which adds the error panel.
        /// </summary>
        private void trContainerCtrl(string strOpt, string strTitle, string strMsg)
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                trContainerG.Children.Clear();
                if (strOpt == "ok")
                {
                    // Row 0 with span 1 places the web view where the error panel would otherwise
                    // sit.
                    Grid.SetRow(trReportWV, 0);
                    Grid.SetRowSpan(trReportWV, 1);

                    trErrViCtrl("no");
                    trReportViCtrl("yes");

                    trContainerG.Children.Add(trReportWV);
                }
                else
                {
                    trErrCtrl(strTitle, strMsg);
                }
            });
        }
        /// <summary>
        /// Shows the error panel in the container's row 0 and makes the container visible; an empty
        /// message hides the message label and leaves only the title.
        /// </summary>
        private void trErrCtrl(string strTitle, string strMsg)
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                trErrTitleLB.Text = strTitle;

                if (!String.IsNullOrEmpty(strMsg))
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

                trContainerViCtrl("yes");
            });
        }

        /// <summary>
        /// Rebuilds the header grid from scratch. With "yes": logo in column 0, home 1,
        /// notification 2, logout 3. Otherwise home spans columns 1 and 2 to take the notification
        /// slot and logout stays in column 3.
        /// </summary>
        private void trHeaderCtrl(string strOpt)
        {
            Device.BeginInvokeOnMainThread(()=>
            {
                trHeaderG.Children.Clear();
                if (strOpt == "yes")
                {
                    Grid.SetColumn(trLogoSL, 0);

                    Grid.SetColumn(trHomeIV, 1);
                    Grid.SetColumnSpan(trHomeIV, 1);

                    Grid.SetColumn(trNotificationIV, 2);
                    Grid.SetColumn(trLogoutIV, 3);

                    trLogoSL.IsVisible = true;
                    trHomeIV.IsVisible = true;
                    trNotificationIV.IsVisible = true;
                    trLogoutIV.IsVisible = true;

                    trHeaderG.Children.Add(trLogoSL);
                    trHeaderG.Children.Add(trHomeIV);
                    trHeaderG.Children.Add(trNotificationIV);
                    trHeaderG.Children.Add(trLogoutIV);
                }
                else
                {
                    Grid.SetColumn(trLogoSL, 0);

                    Grid.SetColumn(trHomeIV, 1);
                    Grid.SetColumnSpan(trHomeIV, 2);

                    Grid.SetColumn(trLogoutIV, 3);

                    trLogoSL.IsVisible = true;
                    trHomeIV.IsVisible = true;
                    trNotificationIV.IsVisible = false;
                    trLogoutIV.IsVisible = true;

                    trHeaderG.Children.Add(trLogoSL);
                    trHeaderG.Children.Add(trHomeIV);
                    trHeaderG.Children.Add(trLogoutIV);
                }
            });
        }

        /// <summary>
        /// Builds and shows the alert overlay. A positive intTimer hides the buttons and closes the
        /// overlay after that many milliseconds; with 0, "err" or "ok" give one OK button across
        /// both columns and any other action gives Cancel in column 0 and OK in column 1. Example:
        /// ("nok","err","Error","Cannot screenshot\n…","",0) shows ic_nok.png, a single OK and no
        /// server line, and stays until OK.
        /// </summary>
        public async void trAMsgCtrl(string strOpt, string strAct, string strTitle, string strMsg, string strMsgServer, int intTimer)
        {
            strAlertAct = strAct;

            if (intTimer > 0)
            {
                trAlertGridViCtrl("no");
            }
            else
            {
                if (strAct == "err" || strAct == "ok")
                {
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
            }

            // Each of the three text labels is hidden when its text is null or empty, so the
            // overlay shrinks to the parts supplied.
            if (!String.IsNullOrEmpty(strTitle))
            {
                trAlertTitleLB.Text = strTitle;
                trAlertTitleLB.IsVisible = true;
            }
            else
            {
                trAlertTitleLB.IsVisible = false;
            }

            if (!String.IsNullOrEmpty(strMsg))
            {
                trAlertMsgLB.Text = strMsg;
                trAlertMsgLB.IsVisible = true;
            }
            else
            {
                trAlertMsgLB.IsVisible = false;
            }

            if (!String.IsNullOrEmpty(strMsgServer))
            {
                trAlertMsgServerLB.Text = strMsgServer;
                trAlertMsgServerLB.IsVisible = true;
            }
            else
            {
                trAlertMsgServerLB.IsVisible = false;
            }

            // Values other than "ok", "nok" and "war" leave the icon from the previous alert.
            if (strOpt == "ok")
            {
                trAlertIV.Source = "ic_ok.png";
            }
            else if (strOpt == "nok")
            {
                trAlertIV.Source = "ic_nok.png";
            }
            else if (strOpt == "war")
            {
                trAlertIV.Source = "ic_war.png";
            }

            trAlertViCtrl("yes");

            // The await returns control to the caller; the overlay is hidden after intTimer
            // milliseconds.
            if (intTimer > 0)
            {
                await Task.Delay(intTimer);
                trAlertViCtrl("no");
            }
        }

        /// <summary>
        /// OK only closes the overlay; strAlertAct does not change what it does.
        /// </summary>
        private void trAlertOKBut_Execution()
        {
            trAlertViCtrl("no");
        }
        #endregion

        #region "Event Ctrl"

        /// <summary>
        /// The button is disabled while the overlay closes and then re-enabled.
        /// </summary>
        private void trAlertCancelBut_Clicked(object sender, EventArgs e)
        {
            trAlertCancelBut.IsEnabled = false;

            trAlertViCtrl("no");

            trAlertCancelBut.IsEnabled = true;
        }

        private void trAlertOKBut_Clicked(object sender, EventArgs e)
        {
            trAlertOKBut.IsEnabled = false;

            trAlertOKBut_Execution();

            trAlertOKBut.IsEnabled = true;
        }
        #endregion

        #region "Timer Event Control"
        private void trTimerT_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            Device.BeginInvokeOnMainThread(async ()=>
            {
                return;
            });
        }

        /// <summary>
        /// "yes" enables, starts and attaches Elapsed; any other value stops, disables and detaches
        /// it, so paired calls from OnAppearing and OnDisappearing keep one subscription per
        /// visible period.
        /// </summary>
        private void trTimerCtrl(string strOpt)
        {
            if (strOpt == "yes")
            {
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
        #endregion

        #region "Tap Event Ctrl"

        /// <summary>
        /// Calls the page's receiveAppMessage script function with "appHome=yes"; the icon is
        /// disabled during the await so repeat taps don't queue extra calls.
        /// </summary>
        private async void trHomeCtrl_Tapped(object sender, EventArgs e)
        {
            g1Util.trDebug("home clicked");
            trHomeIV.IsEnabled = false;

            await trReportWV.EvaluateJavaScriptAsync("receiveAppMessage('appHome=yes');");

            trHomeIV.IsEnabled = true;
        }

        private void trNotificationCtrl_Tapped(object sender, EventArgs e)
        {
            trNotificationIV.IsEnabled = false;

            trNotificationIV.IsEnabled = true;
        }

        /// <summary>
        /// After confirmation, stored user, theme and machine-type records are removed, the login
        /// is dropped and merchant data cleared; the login page is pushed before the old top page
        /// is removed so the stack is never empty and back cannot return here. The icon is
        /// re-enabled on either answer.
        /// </summary>
        private async void trLogoutCtrl_Tapped(object sender, EventArgs e)
        {
            trLogoutIV.IsEnabled = false;

            var result = await DisplayAlert("Logout", "Are you sure you want to log out of this account?", "OK", "Cancel");
            if (result == true)
            {
                g1DataSync.trUserRecordRemove();

                g1AppCore.trThemeRecordRemove();

                g1AppCore.trMacTypeRecordRemove();

                g1Login.trLoginDrop();

                vellaNix.dtMercInfo = new DataTable();

                vellaNix.strMercId = string.Empty;
                vellaNix.strMercPass = string.Empty;
                vellaNix.strMercHid = string.Empty;

                // Last() is the top of the stack, so this captures the page shown before the login
                // page is pushed.
                Page originalRootPage = Application.Current.MainPage.Navigation.NavigationStack.Last();
                await Application.Current.MainPage.Navigation.PushAsync(new trLoginPage());
                Application.Current.MainPage.Navigation.RemovePage(originalRootPage);
            }

            trLogoutIV.IsEnabled = true;
        }
        #endregion

        #region "Report control"

        /// <summary>
        /// Probes the login URL (without mobileOrdApp) first: 400, 401, 403, 404, 500 and 502 show
        /// the error panel with a message, and any other status starts a one-second poll of the
        /// navigation result and connectivity. Example: 404 gives intErr 1 and strMsg "Page not
        /// found (404)".
        /// </summary>
        private async void trReportWV_Navigated(object sender, WebNavigatedEventArgs e)
        {
            string strMsg = string.Empty;
            int intErr = 0;

            // Awaiting the ContinueWith task waits for the callback, so intErr and strMsg are set
            // before they are read below.
            await g1AppCore.trCheckUrl(g1SetupCore.strRptUrlMain + "index.cgi?mId=" + vellaNix.strMercId + "&mPass=" + vellaNix.strMercPass + "&logoutHide=yes&mobile=yes").ContinueWith(t =>
            {
                if(t.Result == 400)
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
                // The status code is appended in every branch; only the error branch below shows
                // the text.
                strMsg = strMsg + " (" + t.Result.ToString() + ")";
            });

            if (intErr == 0)
            {
                // Only the timer of the latest navigation keeps running.
                int intNav = ++intNavCount;
                // Device.StartTimer runs the callback on the main thread every second; returning
                // true schedules another tick and false ends it.
                Device.StartTimer(TimeSpan.FromSeconds(1), () =>
                {
                    intErr = 0;
                    if (isDismiss == true || intNav != intNavCount)
                    {
                        return false;
                    }

                    trLoadingViCtrl("no");

                    // Failure, Timeout and Cancel count as errors and Success clears intErr; e is
                    // the same navigation result on every tick.
                    switch (e.Result)
                    {
                        case WebNavigationResult.Failure:
                            intErr = 1;
                            break;
                        case WebNavigationResult.Timeout:
                            intErr = 1;
                            break;
                        case WebNavigationResult.Success:
                            intErr = 0;
                            break;
                        case WebNavigationResult.Cancel:
                            intErr = 1;
                            break;
                    }

                    // Being offline overrides a successful result, so a connection lost after a
                    // good load shows the error panel on the next tick.
                    if (!g1DataSync.isOnline())
                    {
                        intErr = 1;
                    }

                    // On error the timer always stops, and isLost limits the error panel to one
                    // display per load.
                    if (intErr > 0)
                    {
                        if (isLost == false)
                        {
                            isLost = true;

                            trLoadingViCtrl("no");
                            trContainerCtrl("nok", "Error", "Connection lost, please try again!");
                        }

                        return false;
                    }
                    else
                    {
                        // The first good tick swaps the container to the web view; later ticks
                        // keep returning true only to watch for a lost connection.
                        if (isFirstLoad == true)
                        {
                            isFirstLoad = false;
                            trContainerCtrl("ok", "", "");
                        }
                        return true;
                    }
                });
            }
            else
            {
                trLoadingViCtrl("no");
                trContainerCtrl("nok", "Error", strMsg);
            }

            // The container becomes visible in both paths; its content was chosen by
            // trContainerCtrl.
            trContainerViCtrl("yes");
        }

        /// <summary>
        /// Reload runs the full form load on the main thread; the button is re-enabled as soon as
        /// the work is posted, not when the page has loaded.
        /// </summary>
        private void trReloadBut_Clicked(object sender, EventArgs e)
        {
            trReloadBut.IsEnabled = false;

            isReloadWeb = true;

            Device.BeginInvokeOnMainThread(() =>
            {
                trOnFormLoad();
            });

            trReloadBut.IsEnabled = true;
        }

        private void _trReportWV_Navigating(object sender, WebNavigatingEventArgs e)
        {
           
            if (e.Url.StartsWith("appscheme://sendData"))
            {
                // Cancelling keeps the WebView from trying to load the custom scheme.
                e.Cancel = true;

                Uri uri = new Uri(e.Url);

                try
                {
                    // Get returns null for a missing key and Uri.UnescapeDataString throws on
                    // null, so a missing value ends up in the empty catch and the step is skipped.
                    string qrString = Uri.UnescapeDataString(HttpUtility.ParseQueryString(uri.Query).Get("voucherQrShare"));
                    if (!String.IsNullOrEmpty(qrString))
                    {
                        try
                        {
                            trCreateQRCtrl(qrString);
                        }
                        catch (Exception)
                        { }
                    }
                }
                catch (Exception)
                { }

                try
                {
                    string screenshot = Uri.UnescapeDataString(HttpUtility.ParseQueryString(uri.Query).Get("screenshot"));
                    g1Util.trDebug("screenshot : " + screenshot);
                    if (!String.IsNullOrEmpty(screenshot))
                    {
                        if (screenshot == "screenshot=yes")
                        {
                            DependencyService.Get<IImgCtrl>().CaptureAsync();
                        }
                    }
                }
                catch (Exception)
                { }
            }
        }
        private async void trReportWV_Navigating(object sender, WebNavigatingEventArgs e)
        {
            if (e.Url.StartsWith("appscheme://sendData"))
            {
                // e.Cancel is set before the first await; the WebView reads it when this async
                // void handler returns at that await, so a later setting would come too late.
                e.Cancel = true;
                try
                {
                    string base64String = "";

                    Uri uri = new Uri(e.Url);
                    NameValueCollection queryParameters = HttpUtility.ParseQueryString(uri.Query);

                    // trGetQueryCtrl returns null for a missing key, which the IsNullOrEmpty
                    // checks then skip.
                    string qrString = trGetQueryCtrl(queryParameters, "voucherQrShare");
                    if (!string.IsNullOrEmpty(qrString))
                    {
                        try
                        {
                           trCreateQRCtrl(qrString);

                        }
                        catch (Exception ex)
                        { 
                            g1Util.trDebug("Error processing voucherQrShare: " + ex.Message);
                        }
                    }

                    base64String = trGetQueryCtrl(queryParameters, "imgBase64");
                    if (!string.IsNullOrEmpty(base64String))
                    {
                        try
                        {
                            g1Util.trDebug("base 64 img : " + base64String);
                        }
                        catch (Exception ex)
                        { 
                            g1Util.trDebug("Error processing imgBase64: " + ex.Message);
                        }
                    }

                    string voucherShareData = trGetQueryCtrl(queryParameters, "voucherDataShare");
                    if (!string.IsNullOrEmpty(voucherShareData))
                    {
                        try
                        {
                            g1Util.trDebug("return share : " + await DependencyService.Get<IShare>().trShareTextAsyncWhatsapp("oneCMS", voucherShareData));
                        }
                        catch (Exception ex)
                        { 
                            g1Util.trDebug("Error processing voucherQrShare: " + ex.Message);
                        }
                    }

                    string screenShare = trGetQueryCtrl(queryParameters, "screenshot");
                    g1Util.trDebug("screenshot : " + screenShare);
                    if (!string.IsNullOrEmpty(screenShare))
                    {
                        if (screenShare.Equals("yes", StringComparison.OrdinalIgnoreCase))
                        {
                            try
                            {
                                // Captured bytes become an ImageSource for the share call; a
                                // capture or share failure is shown in the alert overlay with a
                                // single OK button.
                                ImageSource img = g1Api.trConvertByteToImgSource(await DependencyService.Get<IImgCtrl>().CaptureAsync());
                                string result = await DependencyService.Get<IShare>().trShareTextAndImageAsyncWhatsapp("oneCMS", "", img);
                                g1Util.trDebug("return share : " + result);
                                return;
                            }
                            catch (Exception ex)
                            {
                                trAMsgCtrl("nok", "err", "Error", "Cannot screenshot\n" + ex.Message, "", 0);
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Failures outside the per-key catches, such as a URL that Uri cannot parse,
                    // are only logged.
                    g1Util.trDebug("Error in trReportWV_Navigating: " + ex.Message);
                }
            }
        }

        /// <summary>
        /// Chunked receive: while _expectedLength is 0 the chunk is read as a decimal length; later
        /// chunks are appended until the builder length equals it. Example: "8", then "QUJD", then
        /// "REVG" makes 4 and then 8 characters, and the image is converted and shared. A
        /// non-numeric first chunk makes int.Parse throw.
        /// </summary>
        private async void OnBase64DataReceived(string chunk)
        {
            if (_expectedLength == 0)
            {
                // First message: set the expected length
                _expectedLength = int.Parse(chunk);
                return;
            }

            _base64Builder.Append(chunk);

            // Check if the entire Base64 string has been received
            if (_base64Builder.Length == _expectedLength)
            {
                // Complete Base64 string received, convert it back to an image
                ImageSource receivedImage = vellaNix.trBase64toImage(_base64Builder.ToString());
                
                // Sharing runs only when the conversion produced an image.
                if(receivedImage != null)
                {
                    g1Util.trDebug("img != null");
                    g1Util.trDebug("share base64img to whatsapp : " + await DependencyService.Get<IShare>().trShareTextAndImageAsyncWhatsapp("oneCMS", "", receivedImage));
                }
            }
        }

        /// <summary>
        /// Returns the decoded value of key, or null when the key is missing (Get gives null and
        /// UnescapeDataString throws) or the value cannot be unescaped.
        /// </summary>
        private string trGetQueryCtrl(NameValueCollection queryParameters, string key)
        {
            try
            {
                return Uri.UnescapeDataString(queryParameters.Get(key));
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Expects "mId=…&amp;qr=…&amp;createDate=…" in that order: parts are taken by position
        /// after splitting on '&amp;', and the prefixes are removed. Example:
        /// "mId=M1&amp;qr=XYZ&amp;createDate=T" gives strMid "M1", strQR "XYZ", strDateTime "T".
        /// The QR is rendered, watermarked and shared.
        /// </summary>
        private async void trCreateQRCtrl(string strInput)
        {
            string[] strArray = new string[0];
            string strMid = string.Empty;
            string strQR = string.Empty;
            string strDateTime = string.Empty;

            ImageSource imgSrc = null;

            if (!String.IsNullOrEmpty(strInput))
            {
                strArray = strInput.Split('&');

                strMid = strArray[0];
                strQR = strArray[1];
                strDateTime = strArray[2];

                strMid = strMid.Replace("mId=", "");
                strQR = strQR.Replace("qr=", "");
                strDateTime = strDateTime.Replace("createDate=", "");

                g1Util.trDebug("strMid : " + strMid);
                g1Util.trDebug("strQR : " + strQR);
                g1Util.trDebug("strDateTime : " + strDateTime);

                // The QR text is rendered by the platform IQrService at 500 by 500 and turned into
                // bytes for the watermark call, which adds the merchant name, mId, a fixed footer
                // text and the date; the result is converted to bytes again.
                imgSrc = ImageSource.FromStream(() => DependencyService.Get<IQrService>().trConvertImageStream(strQR, 500, 500));
                
                byte[] imgByteArray = g1Api.trConvertImgSourceToBytes(imgSrc);

                byte[] watermarkedImageBytes = g1Api.trConvertImgSourceToBytes(ImageSource.FromStream(() => DependencyService.Get<IQrService>().trAddWatermark(imgByteArray, g1AppCore.strMName, strMid, "Powered by Harbor Lane Systems", strDateTime)));
                
                // Null watermark bytes skip sharing.
                if(watermarkedImageBytes != null)
                {
                    // The stream factory returns a new MemoryStream on each call, so the share
                    // service can read the image more than once.
                    ImageSource watermarkedImageSource = ImageSource.FromStream(() => new MemoryStream(watermarkedImageBytes));
                    string result = await DependencyService.Get<IShare>().trShareTextAndImageAsyncWhatsapp("oneCMS", "", watermarkedImageSource);
                    g1Util.trDebug("return share : " + result);
                }
            }
        }
        #endregion
    }
}
