/*
 * Runs the login screen: it signs a user in against a remote service, can sign in again
 * automatically from stored details, and sends password-reset requests. The constructor wires the
 * tap gestures and starts an async load that resets the UI, applies the alert width, fills the
 * version label, and then checks connectivity and stored login info. A login goes from
 * trCheckInput (field checks) to trGetCond (a semicolon-joined request string) to the server. The
 * reply is read into a DataTable; on success, setup, device type and theme are updated,
 * credentials are saved if the box is ticked, and the main page replaces this one. Messages appear
 * in an in-page overlay drawn by trAMsgCtrl, and the strAlertAct field tells the OK handler which
 * alert it is closing. State is shared through isChecked and the global vellaNix fields.
 */
using obleRex;
using System;
using System.Collections.Generic;
using System.Data;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace solleLix.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class trLoginPage : ContentPage
    {
        /// <summary>
        /// Mirrors the Remember Me box. OnAppearing sets it from stored login info and the
        /// CheckedChanged handler keeps it current; trLoginBut_Execution reads it to re-tick the
        /// box before a login.
        /// </summary>
        bool isChecked;
        /// <summary>
        /// Ticks every 1000 ms while the page is shown; trTimerCtrl starts and stops it from
        /// OnAppearing and OnDisappearing.
        /// </summary>
        System.Timers.Timer trTimerT;
        /// <summary>
        /// Holds the action tag of the alert most recently shown by trAMsgCtrl, such as "err", "ok"
        /// or "resetPassDone", so the OK handler can decide what else to close.
        /// </summary>
        String strAlertAct = String.Empty;

        public trLoginPage()
        {
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, false);

            // The eye icon and the reset label take taps through gesture recognizers, because they
            // are not buttons with Clicked events.
            TapGestureRecognizer tgr1 = new TapGestureRecognizer();
            tgr1.Tapped += trPasswordCtrl_Tapped;
            trPassIV.GestureRecognizers.Add(tgr1);

            TapGestureRecognizer tgr2 = new TapGestureRecognizer();
            tgr2.Tapped += trResetPassCtrl_Tapped;
            trResetPassLB.GestureRecognizers.Add(tgr2);

            // Only the interval is set here; the Elapsed handler is attached later by
            // trTimerCtrl("yes").
            trTimerT = new System.Timers.Timer();
            trTimerT.Interval = 1000;

            // trOnFormLoad is async void, so the constructor returns before the connectivity check
            // and any automatic login have finished.
            trOnFormLoad();
        }


        /// <summary>
        /// Default UI comes first so that every overlay starts hidden. Then the alert width and the
        /// version label are set, and trCheckLoginInfo runs last because it may sign in and replace
        /// the page.
        /// </summary>
        private async void trOnFormLoad()
        {
            trLoadDefUI();

            trLoadSetup();

            trAppVerCtrl();

            await trCheckLoginInfo();
        }


        /// <summary>
        /// Syncs the Remember Me box with whether stored login info exists each time the page
        /// shows, and resets the loading overlay and the Login button.
        /// </summary>
        protected override void OnAppearing()
        {
            // trGetLoginInfo signals that stored login info exists with a "Done:" prefix, the same
            // success convention the page's helpers use.
            if (g1Login.trGetLoginInfo().StartsWith("Done:"))
            {
                trSaveLoginCB.IsChecked = true;
                isChecked = true;
            }
            else
            {
                trSaveLoginCB.IsChecked = false;
                isChecked = false;
            }

            trLoadingViCtrl("no");

            trLoginEnCtrl("yes");

            // A failure to start the timer is swallowed, so base.OnAppearing is still reached.
            try
            {
                trTimerCtrl("yes");
            }
            catch (Exception cX) { }

            base.OnAppearing();
        }


        protected override void OnDisappearing()
        {
            try
            {
                trTimerCtrl("no");
            }
            catch (Exception cX) { }

            base.OnDisappearing();
        }


        /// <summary>
        /// Returning true always consumes the back press; the app closes only if the user confirms.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            // DisplayAlert has to be awaited inside a posted lambda because OnBackButtonPressed
            // must return its bool synchronously.
            Device.BeginInvokeOnMainThread(async () =>
            {
                bool response = await DisplayAlert("Exit", "Are you sure you want to exit app?", "OK", "Cancel");
                if (response == true)
                {
                    DependencyService.Get<solleLix.Services.IAppCtrl>().trCloseApp();
                }
            });

            return true;
        }


        /// <summary>
        /// Puts the page back into its idle state: logo set, loading, reset and alert overlays
        /// hidden, password masked. It runs on first load and again from trGetSetupInfo once setup
        /// has been loaded.
        /// </summary>
        private void trLoadDefUI()
        {
            trLoadLoginLogo();

            trLoadingViCtrl("no");
            trResetPassViCtrl("no");

            trAlertViCtrl("no");
            trAlertGridViCtrl("no");
            trAlertOKViCtrl("no");
            trAlertCancelViCtrl("no");

            trPassCtrl("hide");
        }


        private void trLoadSetup()
        {
            // trGetSetupInfo runs this again after setup loads, so the width takes whatever
            // g1SetupCore holds at that time.
            trAlertF.WidthRequest = g1SetupCore.intMsgAlertWidth;
        }


        private void trLoadLoginLogo()
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                // Every app name other than the one tested here gets the default login logo.
                if (g1AppCore.strAppName == "onePayCMS")
                {
                    trLogoIV.Source = "onepay_login.png";
                }
                else
                {
                    trLogoIV.Source = "cms_login.png";
                }
            });
        }


        /// <summary>
        /// The label shows the part of the service URL left after a known host and path prefix,
        /// with ".cgi" removed, followed by the app version. For example,
        /// ".../cgi-bin/oneCore12.cgi" gives "V 12-&lt;version&gt;". For an unknown host the URL
        /// part is empty.
        /// </summary>
        private void trAppVerCtrl()
        {
            // Stays empty when none of the known hosts matches, which leaves the label as "V
            // -<version>".
            String strUrlV = String.Empty;
            String strAppVer = String.Empty;

            // Contains checks only the host, but Replace needs the full host and path prefix. If
            // the host matches and the path differs, nothing is removed and the whole URL appears
            // in the label.
            if (vellaNix.strUrl.Contains("http://www.portal-a.example"))
            {
                strUrlV = vellaNix.strUrl.Replace("http://www.portal-a.example/cgi-bin/dstCloudsCore", "");
            }
            else if (vellaNix.strUrl.Contains("http://www.portal-b.example"))
            {
                strUrlV = vellaNix.strUrl.Replace("http://www.portal-b.example/cgi-bin/oneCore", "");
            }
            else if (vellaNix.strUrl.Contains("https://www.portal-c.example"))
            {
                strUrlV = vellaNix.strUrl.Replace("https://www.portal-c.example/cgi-bin/oneCore", "");
            }
            else if (vellaNix.strUrl.Contains("http://www.portal-c.example"))
            {
                strUrlV = vellaNix.strUrl.Replace("http://www.portal-c.example/cgi-bin/oneCore", "");
            }

            strUrlV = strUrlV.Replace(".cgi", "");

            strAppVer = DependencyService.Get<solleLix.Services.IAppCtrl>().trGetAppVer();

            trAppVerLB.Text = "V " + strUrlV + "-" + strAppVer;
        }


        /// <summary>
        /// Like the other view helpers below, it takes a string flag: "yes" switches on and any
        /// other value takes the else branch. It sets view properties directly, so callers must be
        /// on the UI thread.
        /// </summary>
        private void trLoadingViCtrl(String strOpt)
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
        /// This helper posts to the main thread. "yes" also clears the email field, so the field
        /// holds an empty string rather than earlier input when trCheckInput reads it.
        /// </summary>
        private void trResetPassViCtrl(String strOpt)
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                if (strOpt == "yes")
                {
                    trEmailTB.Text = String.Empty;
                    trResetPassCV.IsVisible = true;
                }
                else
                {
                    trResetPassCV.IsVisible = false;
                }
            });
        }


        /// <summary>
        /// trAlertCV is the whole alert overlay; trAlertG is the row that holds the OK and Cancel
        /// buttons.
        /// </summary>
        private void trAlertViCtrl(String strOpt)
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
        

        private void trAlertGridViCtrl(String strOpt)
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


        private void trAlertOKViCtrl(String strOpt)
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


        private void trAlertCancelViCtrl(String strOpt)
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


        /// <summary>
        /// "show" unmasks the password and sets the icon to ic_hide, so the icon always shows what
        /// the next tap will do.
        /// </summary>
        private void trPassCtrl(String strOpt)
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                if (strOpt == "show")
                {
                    trPassIV.Source = "ic_hide";
                    trPassTB.IsPassword = false;
                }
                else
                {
                    trPassIV.Source = "ic_show";
                    trPassTB.IsPassword = true;
                }
            });
        }


        private void trIdEnCtrl(String strOpt)
        {
            if (strOpt == "yes")
            {
                trIdTB.IsEnabled = true;
            }
            else
            {
                trIdTB.IsEnabled = false;
            }
        }


        private void trPassEnCtrl(String strOpt)
        {
            if (strOpt == "yes")
            {
                trPassTB.IsEnabled = true;
            }
            else
            {
                trPassTB.IsEnabled = false;
            }
        }


        /// <summary>
        /// The disabled look is DimGray with black text, and the enabled look uses the theme color
        /// from g1AppCore, so state is visible as well as enforced.
        /// </summary>
        private void trLoginEnCtrl(String strOpt)
        {
            if (strOpt == "yes")
            {
                trLoginBut.IsEnabled = true;
                trLoginBut.BackgroundColor = Color.FromHex(g1AppCore.strThemeDarkGrayColor);
                trLoginBut.TextColor = Color.White;
            }
            else
            {
                trLoginBut.IsEnabled = false;
                trLoginBut.BackgroundColor = Color.DimGray;
                trLoginBut.TextColor = Color.Black;
            }
        }


        /// <summary>
        /// "yes" fills the fields from the remembered vellaNix credentials and locks them and the
        /// Login button while the automatic login runs. "no" clears the fields and unlocks them for
        /// manual entry.
        /// </summary>
        private void trLoginInfoCtrl(String strOpt)
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                if (strOpt == "yes")
                {
                    // Removes one leading "m" if present: "m123456" becomes "123456", while
                    // "123456" stays as it is.
                    trIdTB.Text = vellaNix.strMercId.Substring(vellaNix.strMercId.StartsWith("m") ? 1 : 0);
                    trPassTB.Text = vellaNix.strMercPass;
                    trIdEnCtrl("no");
                    trPassEnCtrl("no");
                    trLoginEnCtrl("no");
                }
                else
                {
                    trIdTB.Text = String.Empty;
                    trPassTB.Text = String.Empty;
                    trIdEnCtrl("yes");
                    trPassEnCtrl("yes");
                    trLoginEnCtrl("yes");
                }
            });
        }


        /// <summary>
        /// strOpt picks the icon, strAct picks the button layout and is saved for the OK handler,
        /// and intTimer greater than zero turns the alert into a toast with no buttons that hides
        /// itself. For example, 1500 keeps the offline notice visible for 1.5 s.
        /// </summary>
        public async void trAMsgCtrl(String strOpt, String strAct, String strTitle, String strMsg, String strMsgServer, int intTimer)
        {
            strAlertAct = strAct;

            // A timed alert hides the whole button row, because it closes on its own.
            if (intTimer > 0)
            {
                trAlertGridViCtrl("no");
            }
            else if (strAct == "err" || strAct == "ok")
            {
                // The children are cleared and re-added so that the column and span changes take
                // effect, along with which buttons are present.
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
                // Every strAct other than "err" or "ok", including "resetPassDone", gets Cancel in
                // column 0 and OK in column 1.
                trAlertG.Children.Clear();
                Grid.SetColumn(trAlertCancelBut, 0);
                Grid.SetColumn(trAlertOKBut, 1);
                trAlertCancelViCtrl("yes");
                trAlertOKViCtrl("yes");
                trAlertGridViCtrl("yes");
                trAlertG.Children.Add(trAlertCancelBut);
                trAlertG.Children.Add(trAlertOKBut);
            }

            // An empty title, message or server text hides its label instead of showing blank
            // space.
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

            // A strOpt that matches none of these leaves the icon from the previous alert.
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

            if (intTimer > 0)
            {
                await Task.Delay(intTimer);
                trAlertViCtrl("no");
            }
        }


        /// <summary>
        /// OK always hides the alert; only a "resetPassDone" alert has a follow-up step.
        /// </summary>
        private void trAlertOKBut_Execution()
        {
            String strReturn = String.Empty;

            trAlertViCtrl("no");

            // After a successful reset, OK also closes the reset dialog that sits underneath.
            if (strAlertAct == "resetPassDone")
            {
                trResetPassViCtrl("no");
            }
        }


        /// <summary>
        /// Each tap and click handler on this page disables its control, does the work and enables
        /// it again.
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


        private void trTimerT_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            Device.BeginInvokeOnMainThread(async () =>
            {
            });
        }


        /// <summary>
        /// Elapsed is subscribed on every "yes" and removed on "no". OnAppearing and OnDisappearing
        /// must stay paired, or the handler runs more than once per tick.
        /// </summary>
        private void trTimerCtrl(String strOpt)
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


        /// <summary>
        /// Asks repeatedly until phone permission is granted, except when GetDevVersion reports
        /// "14", where a single attempt is made.
        /// </summary>
        private async void trPermissionCtrl()
        {
            clsResponse cRes = await trCheckPermission();

            if (cRes.status == eResStatus.ERR)
            {
                if (DependencyService.Get<solleLix.Services.IAppCtrl>().GetDevVersion() != "14")
                {
                    // The retry is not awaited, so each attempt runs as a new async void call.
                    trPermissionCtrl();
                }
            }
        }


        /// <summary>
        /// Checks the phone permission first and requests it only if it is not yet granted. The
        /// result is OK when granted, otherwise ERR with errMsg; an exception also becomes ERR with
        /// an "ExcPhone: " prefix on the message.
        /// </summary>
        private async Task<clsResponse> trCheckPermission()
        {
            clsResponse res = new clsResponse();
            List<string> lstX = new List<string>();

            try
            {
                var permission = await Plugin.Permissions.CrossPermissions.Current.CheckPermissionStatusAsync<Plugin.Permissions.PhonePermission>();

                if (permission != Plugin.Permissions.Abstractions.PermissionStatus.Granted)
                {
                    permission = await Plugin.Permissions.CrossPermissions.Current.RequestPermissionAsync<Plugin.Permissions.PhonePermission>();
                }

                if (permission != Plugin.Permissions.Abstractions.PermissionStatus.Granted)
                {
                    res.status = eResStatus.ERR;
                    res.errMsg = "Phone permission not granted.";
                    return res;
                }
                else
                {
                    res.status = eResStatus.OK;
                    return res;
                }

            }
            catch (Exception cX)
            {
                res.status = eResStatus.ERR;
                res.errMsg = "ExcPhone: " + cX.Message;
                return res;
            }
        }


        private void trPasswordCtrl_Tapped(object sender, EventArgs e)
        {
            trPassIV.IsEnabled = false;

            // The toggle follows the current masking state of the field, so the icon and the field
            // cannot drift apart.
            if (trPassTB.IsPassword == true)
            {
                trPassCtrl("show");
            }
            else
            {
                trPassCtrl("hide");
            }

            trPassIV.IsEnabled = true;
        }


        /// <summary>
        /// Returns "Done:Valid input!" or "Error:" followed by every failure, joined by newlines.
        /// For example, ID "abc" with an empty password gives "Error:Id cannot less than 6
        /// characters!\nInvalid password!". Callers check for "Done:" and strip "Error:" before
        /// showing the text.
        /// </summary>
        private String trCheckInput(String strOpt)
        {
            String nReturn = String.Empty;
            String nVar = String.Empty;


            List<string> lstX = new List<string>();

            if (strOpt == "login")
            {
                nVar = trIdTB.Text;

                // The length is checked on the text as typed, before trGetCond adds the "m"
                // prefix, so "m12345" passes as six characters.
                if (String.IsNullOrEmpty(nVar) || nVar.Length < 6)
                {
                    nVar = "Id cannot less than 6 characters!";
                    lstX.Add(nVar);
                }

                nVar = trPassTB.Text;

                if (String.IsNullOrEmpty(nVar))
                {
                    nVar = "Invalid password!";
                    lstX.Add(nVar);
                }
            }
            else if (strOpt == "reset pass")
            {
                nVar = trEmailTB.Text;

                // A null email would throw here; the reset dialog always clears the field to an
                // empty string before it is shown.
                if (!nVar.Contains("@") || nVar.Length < 3)
                {
                    nVar = "Invalid email format!";
                    lstX.Add(nVar);
                }
            }

            if (lstX.Count > 0)
            {
                nReturn = "Error:" + String.Join("\n", lstX.ToArray());
            }
            else
            {
                nReturn = "Done:Valid input!";
            }

            return nReturn;
        }


        private async Task<String> trGetCond(String strOpt)
        {
            String nReturn = String.Empty;
            String nVar = String.Empty;

            String strTarget = String.Empty;
            String strAct = String.Empty;

            List<string> lstX = new List<string>();

            if (strOpt == "login")
            {
                strTarget = trIdTB.Text;
                strAct = "byMidPassHideProKey";

                // Server IDs carry an "m" prefix; trLoginInfoCtrl strips it again when refilling
                // the field, so the prefix is added exactly once.
                if (!strTarget.StartsWith("m"))
                {
                    // For example, "123456" is sent as "m123456".
                    strTarget = "m" + strTarget;
                }

                // The messaging token and the hardware key go into the request as fcmId and devId;
                // the hardware key needs an await.
                String strFcm = obleRex.g1Fcm.trGetFCMToken();

                String strHid = await obleRex.g1HwdCore.trGetHardwareKey();

                if (strAct == "byMidPassHideProKey")
                {
                    obleRex.vellaNix.strMercHid = strHid;
                }
                else
                {
                    obleRex.vellaNix.strMercHid = String.Empty;
                }

                // The globals are set before the server call and are later passed to
                // g1Login.trLoginCtrl for remembered sign-in.
                obleRex.vellaNix.strMercId = strTarget;
                obleRex.vellaNix.strMercPass = trPassTB.Text;

                nVar = "act=" + strAct;
                lstX.Add(nVar);

                nVar = "target=" + strTarget;
                lstX.Add(nVar);

                nVar = "pass=" + trPassTB.Text;
                lstX.Add(nVar);

                nVar = "photo=yes";
                lstX.Add(nVar);

                nVar = "photoUrl=yes";
                lstX.Add(nVar);

                nVar = "devId=" + strHid;
                lstX.Add(nVar);

                nVar = "fcmId=" + strFcm;
                lstX.Add(nVar);

                nVar = "proType=" + g1AppCore.strAppType;
                lstX.Add(nVar);

                nVar = "setup=yes";
                lstX.Add(nVar);

                nVar = "format=json";
                lstX.Add(nVar);
            }
            else if (strOpt == "setup")
            {
                // The setup request uses the merchant ID stored in vellaNix, which after a login
                // holds the "m"-prefixed value.
                nVar = "format=json";
                lstX.Add(nVar);

                nVar = "targetId=" + vellaNix.strMercId;
                lstX.Add(nVar);

                nVar = "type=" + g1AppCore.strAppType;
                lstX.Add(nVar);
            }
            else if (strOpt == "reset pass")
            {
                nVar = "act=byEmail";
                lstX.Add(nVar);

                nVar = "target=" + trEmailTB.Text;
                lstX.Add(nVar);
            }

            if (lstX.Count > 0)
            {
                nReturn = String.Join(";", lstX.ToArray());
            }
            else
            {
                nReturn = String.Empty;
            }

            return nReturn;
        }


        private void trSaveLoginCB_CheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            // Keeps isChecked equal to the box, so automatic login can restore the choice.
            if (trSaveLoginCB.IsChecked)
            {
                isChecked = true;
            }
            else
            {
                isChecked = false;
            }
        }


        /// <summary>
        /// Waits for connectivity, then signs in automatically if stored login info exists. While
        /// offline it shows a 1.5 s alert and re-checks every 60 s by re-posting itself to the UI
        /// thread, so this call returns without logging in and a later call does the work.
        /// </summary>
        private async Task trCheckLoginInfo()
        {
            String nReturn = String.Empty;
            int iOK = 0;
            clsResponse cRes = new clsResponse();

            // While offline, this call waits 60 s and checks once more; it continues only if the
            // device is online by then.
            if (!g1DataSync.isOnline())
            {
                trAMsgCtrl("nok", "err", "Error", "Device offline.\nPlease check your data connection!", "", 1500);
                await Task.Delay(60 * 1000);

                if (!g1DataSync.isOnline())
                {
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        await trCheckLoginInfo();
                    });
                }
                else
                {
                    iOK = 1;
                }
            }
            else
            {
                iOK = 1;
            }

            // iOK is 1 only when the device was online on the first or the second check.
            if (iOK != 0)
            {
                if (g1Login.trGetLoginInfo().StartsWith("Done:"))
                {
                    trLoginInfoCtrl("yes");

                    // The one-second pause lets the posted UI update that fills and locks the
                    // fields run before trLoginBut_Execution reads trIdTB and trPassTB.
                    await Task.Delay(1000);

                    await trLoginBut_Execution();
                }
                else
                {
                    // With no stored info, the fields are cleared and unlocked so the user can
                    // type.
                    trLoginInfoCtrl("no");
                }
            }
        }


        /// <summary>
        /// Runs one login attempt: validate, build the request, call the server off the UI thread,
        /// then check the reply. Every failure sets iErr and leaves the message in nReturn. For
        /// example, when validation fails, nReturn is "Error:Id cannot less than 6 characters!",
        /// and the alert shows it without the "Error:" prefix.
        /// </summary>
        private async Task trLoginBut_Execution()
        {
            String nReturn = String.Empty;
            String strCond = String.Empty;
            DataTable dtX = new DataTable();
            DataTable dtSetup = new DataTable();
            DataRow drX;
            int iErr = 0;

            nReturn = trCheckInput("login");

            if (nReturn.StartsWith("Done:"))
            {
                strCond = await trGetCond("login");

                if (!String.IsNullOrEmpty(strCond))
                {
                    // Re-applies the remembered choice to the checkbox, which is read again after
                    // the server call.
                    if (isChecked)
                    {
                        trSaveLoginCB.IsChecked = true;
                    }

                    trLoadingViCtrl("yes");

                    // The server call runs in Task.Run so the UI thread stays responsive; nReturn
                    // is assigned through the closure.
                    await Task.Run(async () =>
                    {
                        nReturn = await obleRex.g1DataSync.trGetLoginInfoFromServer(strCond);
                    });

                    // A reply without vellaNix.strJsonCond is treated as an error, and nReturn
                    // then holds the raw server reply, which is shown to the user as is.
                    if (nReturn.Contains(vellaNix.strJsonCond))
                    {
                        // Only the first row is read; it carries txnMsg, poiName and the Base64
                        // isSetup field.
                        vellaNix.trPutJsonIntoDataTable(nReturn, out dtX);

                        if (dtX.Rows.Count > 0)
                        {
                            drX = dtX.Rows[0];

                            // Only this exact message text counts as success; any other txnMsg is
                            // shown as the error text.
                            if (drX["txnMsg"].ToString() == "OK: Verification Passed!")
                            {
                                // Setup must be loaded before the device-type and theme updates
                                // below, since they read values such as g1SetupCore.strUDeviceType
                                // that setup fills in.
                                await trGetSetupInfo(drX);

                                g1AppCore.strMName = drX["poiName"].ToString();

                                // The device-type check runs only when the record update returns a
                                // string starting with "OK".
                                nReturn = await g1AppCore.trMacTypeRecordUpdate(g1SetupCore.strUDeviceType);
                                
                                if (nReturn.StartsWith("OK"))
                                {
                                    Device.BeginInvokeOnMainThread(() =>
                                    {
                                        g1AppCore.trCheckDeviceType("yes");
                                    });

                                    g1AppCore.isMacTypeRecord();
                                }

                                // The theme update result overwrites nReturn and is not checked.
                                nReturn = await g1AppCore.trThemeRecordUpdate(g1AppCore.strThemeColor);

                                // Credentials are stored only when the box is ticked at this
                                // moment, so unticking it during the request skips saving.
                                if (trSaveLoginCB.IsChecked)
                                {
                                    nReturn = await g1Login.trLoginCtrl(vellaNix.strMercId, vellaNix.strMercPass, vellaNix.strMercHid);
                                }
                                
                                // MainPage is replaced on the UI thread because this continuation
                                // may resume off it after the Task.Run call.
                                Device.BeginInvokeOnMainThread(() =>
                                {
                                    Application.Current.MainPage = new NavigationPage(new Views.trMainPage());
                                });
                            }
                            else
                            {
                                iErr = 1;
                                nReturn = drX["txnMsg"].ToString();
                            }
                        }
                        else
                        {
                            iErr = 1;
                            nReturn = "Invalid return login info!";
                        }
                    }
                    else
                    {
                        iErr = 1;
                    }
                }
                else
                {
                    iErr = 1;
                    nReturn = "Invalid string condition!";
                }
            }
            else
            {
                iErr = 1;
            }

            // All three inputs are unlocked again, because trLoginInfoCtrl("yes") locks them
            // during an automatic login.
            if (iErr > 0)
            {
                trLoadingViCtrl("no");
                trLoginEnCtrl("yes");
                trIdEnCtrl("yes");
                trPassEnCtrl("yes");

                trAMsgCtrl("nok", "err", "Error", nReturn.Replace("Error:", ""), "", 0);
            }
        }


        /// <summary>
        /// Loads the default setup first, then replaces it with the server setup: isSetup is
        /// decoded from Base64, read as JSON into a table, stored in g1AppCore.dtMercSetup and
        /// applied. If the row is null or the table is empty, the defaults stay. The page UI is
        /// then reset and the alert width applied again.
        /// </summary>
        private async Task trGetSetupInfo(DataRow dr)
        {
            String nReturn = String.Empty;
            String nVar = String.Empty;
            DataTable dtTemp = new DataTable();

            g1SetupCore.trLoadDefSetup();

            if (dr != null)
            {
                vellaNix.trPutJsonIntoDataTable(vellaNix.trDecodeFromBase64(dr["isSetup"].ToString()), out dtTemp);

                if (dtTemp.Rows.Count > 0)
                {
                    g1AppCore.dtMercSetup = dtTemp;
                    g1SetupCore.trDefineSetupInfo(dtTemp);
                }
            }

            await Task.Delay(1000);

            Device.BeginInvokeOnMainThread(async () =>
            {
                trLoadDefUI();

                await Task.Run(() =>
                {
                    // trLoadSetup sets a view property, so it goes back to the main thread.
                    Device.BeginInvokeOnMainThread(trLoadSetup);
                });
            });
        }
        

        /// <summary>
        /// The button is disabled here and re-enabled only on error; on success the page is
        /// replaced.
        /// </summary>
        private async void trLoginBut_Clicked(object sender, EventArgs e)
        {
            trLoginEnCtrl("no");
            await trLoginBut_Execution();
        }


        /// <summary>
        /// Follows the same validate, build and send steps as the login, but the loading overlay is
        /// hidden as soon as the server call returns, whatever the result.
        /// </summary>
        private async Task trRPSubmitBut_Execution()
        {
            String nReturn = String.Empty;
            String strCond = String.Empty;
            int iErr = 0;

            nReturn = trCheckInput("reset pass");

            if (nReturn.StartsWith("Done:"))
            {
                strCond = await trGetCond("reset pass");

                if (!String.IsNullOrEmpty(strCond))
                {
                    trLoadingViCtrl("yes");

                    await Task.Run(async () =>
                    {
                        nReturn = await obleRex.g1DataSync.trResetPasswordToServer(strCond);
                    });

                    trLoadingViCtrl("no");

                    // The reset service signals success with the "Done:" prefix rather than a JSON
                    // reply.
                    if (nReturn.StartsWith("Done:"))
                    {
                        // The "resetPassDone" tag makes OK close the reset dialog as well as the
                        // alert.
                        trAMsgCtrl("ok", "resetPassDone", "Succeed", "Please check your email inbox for reset password", "", 0);
                    }
                    else
                    {
                        iErr = 1;
                    }
                }
                else
                {
                    iErr = 1;
                    nReturn = "Invalid string condition!";
                }
            }
            else
            {
                iErr = 1;
            }

            if (iErr > 0)
            {
                // On failure the reset dialog stays open, so the user can correct the email and
                // submit again.
                trAMsgCtrl("nok", "err", "Error", nReturn.Replace("Error:", ""), "", 0);
            }
        }


        private void trResetPassCtrl_Tapped(object sender, EventArgs e)
        {
            trResetPassLB.IsEnabled = false;
            // Opening the dialog also clears the email field through trResetPassViCtrl.
            trResetPassViCtrl("yes");
            trResetPassLB.IsEnabled = true;
        }


        private void trRPCancelBut_Clicked(object sender, EventArgs e)
        {
            trRPCancelBut.IsEnabled = false;
            trResetPassViCtrl("no");
            trRPCancelBut.IsEnabled = true;
        }


        private async void trRPSubmitBut_Clicked(object sender, EventArgs e)
        {
            // Submit stays disabled until the request and its alert have finished, which blocks
            // double submissions.
            trRPSubmitBut.IsEnabled = false;
            await trRPSubmitBut_Execution();
            trRPSubmitBut.IsEnabled = true;
        }
    }
}
