// Stand-in for the phone itself: it starts the real solleLix.App on the host platform, follows
// the page shown (OnAppearing/OnDisappearing), answers alerts, loads web views over HTTP, and
// runs the user's commands on a text screen.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using obleRex;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace DeviceHost
{
    public class HostSettings
    {
        public string DataDir { get; set; } = "devicehost-data";

        /// <summary>
        /// The merchant server's cgi URL; assigned to vellaNix.strUrl before the app starts.
        /// </summary>
        public string ServerUrl { get; set; } = "http://127.0.0.1:5080/cgi-bin/oneCore69.cgi";

        /// <summary>
        /// Hosts that the web view reaches at another address: the test page's stations are on
        /// this machine unless told otherwise.
        /// </summary>
        public Dictionary<string, string> HostMap { get; } = new Dictionary<string, string>
        {
            { "192.168.0.72", "127.0.0.1:5080" },
            { "192.168.0.73", "127.0.0.1:5080" }
        };

        /// <summary>
        /// A page of solleLix.Views opened as the root instead of the app's splash.
        /// </summary>
        public string RootPage { get; set; }

        /// <summary>
        /// Whether the permission dialogs refuse from the start, before the splash asks.
        /// </summary>
        public bool IsPermissionRefused { get; set; }
    }

    public class Phone
    {
        readonly StringBuilder sbLog = new StringBuilder();
        readonly Dictionary<WebView, WebState> dictWeb = new Dictionary<WebView, WebState>();
        HostSettings settings;
        Page shownPage;
        AlertArguments openAlert;

        public HostPlatform Platform { get; private set; }
        public Application App { get; private set; }
        public string DataDir { get; private set; }
        public CookieContainer Cookies { get; set; } = new CookieContainer();
        public bool IsWifiOn { get; set; }
        public bool IsClosed { get; private set; }

        /// <summary>
        /// Everything the phone has printed so far.
        /// </summary>
        public string Log
        {
            get
            {
                lock (sbLog)
                {
                    return sbLog.ToString();
                }
            }
        }

        public void Start(HostSettings hostSettings)
        {
            settings = hostSettings;
            DataDir = Directory.CreateDirectory(settings.DataDir).FullName;
            // The app's own documents folder, where it keeps its connection-type store.
            Environment.SetEnvironmentVariable("HOME", DataDir);
            Directory.CreateDirectory(Path.Combine(DataDir, "Documents"));

            Platform = new HostPlatform(DataDir);
            Platform.WorkDone += trFollowScreen;
            Platform.Crashed += ex => trClose("the app crashed: " + ex, true);
            Device.PlatformServices = Platform;
            DependencyService.RegisterSingleton<ISystemResourcesProvider>(Platform);
            DependencyService.RegisterSingleton<IDeserializer>(Platform);
            new PhoneServices(this).trRegister();
            vellaNix.strUrl = settings.ServerUrl;
            trAnswerPermissions(settings.IsPermissionRefused);
            MessagingCenter.Subscribe<Page, AlertArguments>(this, Page.AlertSignalName, (page, args) =>
            {
                openAlert = args;
                trPrint("alert \"" + args.Title + "\": " + args.Message);
            });

            Platform.Invoke(() =>
            {
                App = new solleLix.App();
                if (!string.IsNullOrEmpty(settings.RootPage))
                {
                    Type pageType = typeof(solleLix.App).Assembly.GetType("solleLix.Views." + settings.RootPage, true);
                    App.MainPage = new NavigationPage((Page)Activator.CreateInstance(pageType));
                }
                return 0;
            });
        }

        public void trPrint(string strMsg)
        {
            lock (sbLog)
            {
                sbLog.AppendLine(strMsg);
            }
            Console.WriteLine("[phone] " + strMsg);
        }

        /// <summary>
        /// Closes the app; unless it crashed, it goes to sleep first, which saves its properties.
        /// </summary>
        public void trClose(string strReason, bool isCrash = false)
        {
            if (!IsClosed)
            {
                IsClosed = true;
                if (!isCrash)
                {
                    App?.SendSleep();
                }
                trPrint("closed: " + strReason);
                Platform.Stop();
            }
        }

        /// <summary>
        /// The page on the screen: the current page of the navigation page that is MainPage.
        /// </summary>
        public Page CurrentPage
        {
            get
            {
                Page page = App?.MainPage;
                while (page is IPageContainer<Page> container && container.CurrentPage != null)
                {
                    page = container.CurrentPage;
                }
                return page;
            }
        }

        void trFollowScreen()
        {
            Page page = CurrentPage;
            if (page == null || IsClosed)
            {
                return;
            }
            if (page != shownPage)
            {
                shownPage?.SendDisappearing();
                App.MainPage.IsPlatformEnabled = true;
                page.IsPlatformEnabled = true;
                shownPage = page;
                page.SendAppearing();
            }
            foreach (WebView webView in page.Descendants().OfType<WebView>())
            {
                if (!dictWeb.ContainsKey(webView))
                {
                    trHookWebView(webView);
                }
            }
        }

        /// <summary>
        /// Runs one command line on the main thread and returns what the screen answers.
        /// </summary>
        public string Run(string strLine)
        {
            string[] parts = strLine.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length == 0)
            {
                return string.Empty;
            }
            if (parts[0] == "wait")
            {
                Thread.Sleep(TimeSpan.FromSeconds(parts.Length > 1 ? double.Parse(parts[1]) : 1));
                return string.Empty;
            }
            if (IsClosed)
            {
                return "the app is closed";
            }
            try
            {
                return Platform.Invoke(() => trExecute(parts));
            }
            catch (Exception ex) when (ex is ArgumentException || ex is InvalidOperationException)
            {
                return "Error: " + ex.Message;
            }
        }

        string trExecute(string[] parts)
        {
            string strArg = parts.Length > 1 ? parts[1] : string.Empty;
            switch (parts[0])
            {
                case "show":
                    return trShow();
                case "type":
                    // Sets Text directly, so the Focused, Unfocused and Completed events that
                    // typing on a phone raises never fire.
                    trFind<InputView>(strArg).Text = parts.Length > 2 ? parts[2] : string.Empty;
                    return string.Empty;
                case "click":
                    // Only Clicked is raised below, while a real press also raises Pressed and
                    // Released first.
                    Button button = trFind<Button>(strArg);
                    if (!button.IsEnabled)
                    {
                        return strArg + " is disabled";
                    }
                    ((IButtonController)button).SendClicked();
                    return string.Empty;
                case "tap":
                    View view = trFind<View>(strArg);
                    if (!view.IsEnabled)
                    {
                        return strArg + " is disabled";
                    }
                    // Every tap recognizer fires once, whatever its NumberOfTapsRequired, where a
                    // phone needs that many taps.
                    foreach (TapGestureRecognizer tap in view.GestureRecognizers.OfType<TapGestureRecognizer>().ToList())
                    {
                        tap.SendTapped(view);
                    }
                    return string.Empty;
                case "check":
                case "uncheck":
                    trFind<CheckBox>(strArg).IsChecked = parts[0] == "check";
                    return string.Empty;
                case "back":
                    if (!App.MainPage.SendBackButtonPressed())
                    {
                        trClose("back button on the last page");
                    }
                    return string.Empty;
                case "ok":
                case "cancel":
                    if (openAlert == null)
                    {
                        return "no alert is open";
                    }
                    AlertArguments alert = openAlert;
                    openAlert = null;
                    alert.SetResult(parts[0] == "ok");
                    return string.Empty;
                case "go":
                    return trFollowLink(strArg);
                case "network":
                    Xamarin.Essentials.Connectivity.IsSwitchedOff = strArg == "off";
                    return "network " + (strArg == "off" ? "off" : "on");
                case "permissions":
                    return trAnswerPermissions(strArg == "refuse");
                case "quit":
                    trClose("quit");
                    return string.Empty;
                default:
                    return "commands: show, type NAME TEXT, click NAME, tap NAME, check NAME, uncheck NAME, back, ok, cancel, "
                        + "go URL|N, wait SECONDS, network off|on, permissions refuse|grant, quit";
            }
        }

        static string trAnswerPermissions(bool isRefused)
        {
            // A preset answer stands in for the user's choice in each permission dialog.
            Xamarin.Essentials.Permissions.DialogAnswer = isRefused ? Xamarin.Essentials.PermissionStatus.Denied : Xamarin.Essentials.PermissionStatus.Granted;
            Plugin.Permissions.CrossPermissions.DialogAnswer = isRefused ? Plugin.Permissions.Abstractions.PermissionStatus.Denied : Plugin.Permissions.Abstractions.PermissionStatus.Granted;
            return "permission dialogs " + (isRefused ? "refuse" : "grant");
        }

        T trFind<T>(string strName) where T : class
        {
            FieldInfo field = CurrentPage?.GetType().GetField(strName, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
            T view = field?.GetValue(CurrentPage) as T;
            if (view == null)
            {
                throw new ArgumentException("no " + typeof(T).Name + " named " + strName + " on this page");
            }
            return view;
        }

        /// <summary>
        /// Each visible named view of the page shown, the web view's page and an open alert.
        /// </summary>
        public string trShow()
        {
            Page page = CurrentPage;
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("screen: " + page.GetType().Name);
            foreach (FieldInfo field in page.GetType().GetFields(BindingFlags.Instance | BindingFlags.NonPublic))
            {
                if (field.GetValue(page) is View view && trIsShown(view, page))
                {
                    string strText = trDescribe(field.Name, view);
                    if (strText != null)
                    {
                        sb.AppendLine("  " + field.Name + ": " + strText + (view.IsEnabled ? "" : " (disabled)"));
                    }
                }
            }
            if (openAlert != null)
            {
                sb.AppendLine("  alert \"" + openAlert.Title + "\": " + openAlert.Message + " [" + openAlert.Accept + "/" + openAlert.Cancel + "]");
            }
            return sb.ToString().TrimEnd();
        }

        static bool trIsShown(Element element, Page page)
        {
            for (Element e = element; e != null; e = e.Parent)
            {
                if (e == page)
                {
                    return true;
                }
                if (e is VisualElement visual && !visual.IsVisible)
                {
                    return false;
                }
            }
            return false;
        }

        string trDescribe(string strName, View view)
        {
            switch (view)
            {
                case Entry entry:
                    return "entry \"" + (entry.IsPassword ? new string('*', (entry.Text ?? "").Length) : entry.Text) + "\"" + (string.IsNullOrEmpty(entry.Placeholder) ? "" : " (" + entry.Placeholder + ")");
                case Label label:
                    return "label \"" + label.Text + "\"";
                case Button button:
                    return "button \"" + button.Text + "\"";
                case CheckBox checkBox:
                    return "checkbox " + (checkBox.IsChecked ? "[x]" : "[ ]");
                case Image image:
                    return "image " + trDescribe(strName, image.Source);
                case ActivityIndicator indicator:
                    return indicator.IsRunning ? "loading..." : null;
                case WebView webView:
                    return "web view " + trDescribeWeb(webView);
                case Layout _:
                    return "panel";
                default:
                    return view.GetType().Name;
            }
        }

        string trDescribe(string strName, ImageSource source)
        {
            switch (source)
            {
                case FileImageSource file:
                    return string.IsNullOrEmpty(file.File) ? "(none)" : file.File;
                case StreamImageSource stream:
                    string strFile = Path.Combine(Directory.CreateDirectory(Path.Combine(DataDir, "screen")).FullName, strName + ".png");
                    using (Stream input = stream.Stream(CancellationToken.None).GetAwaiter().GetResult())
                    using (FileStream output = File.Create(strFile))
                    {
                        input.CopyTo(output);
                    }
                    return "picture saved to " + strFile;
                default:
                    return "(none)";
            }
        }

        class WebState
        {
            public string Url;
            public string Result = "not loaded";
            public List<string> Links = new List<string>();
            public List<string> Scripts = new List<string>();
        }

        void trHookWebView(WebView webView)
        {
            WebState state = new WebState();
            dictWeb[webView] = state;
            IWebViewController controller = webView;
            webView.PropertyChanged += (s, e) =>
            {
                if (e.PropertyName == WebView.SourceProperty.PropertyName && webView.Source is UrlWebViewSource source)
                {
                    trLoad(webView, source.Url);
                }
            };
            controller.ReloadRequested += (s, e) => trLoad(webView, state.Url);
            // No script runs here and every evaluation answers null, where a real web view runs
            // the JavaScript and returns its result.
            controller.EvaluateJavaScriptRequested += script =>
            {
                state.Scripts.Add(script);
                trPrint("script run in the web view: " + script);
                return Task.FromResult<string>(null);
            };
            if (webView.Source is UrlWebViewSource current)
            {
                trLoad(webView, current.Url);
            }
        }

        string trDescribeWeb(WebView webView)
        {
            WebState state;
            if (!dictWeb.TryGetValue(webView, out state))
            {
                return "(not loaded)";
            }
            StringBuilder sb = new StringBuilder(state.Url + " -> " + state.Result);
            for (int i = 0; i < state.Links.Count; i++)
            {
                sb.Append("\n    link " + (i + 1) + ": " + state.Links[i]);
            }
            foreach (string script in state.Scripts)
            {
                sb.Append("\n    script: " + script);
            }
            return sb.ToString();
        }

        /// <summary>
        /// As if the user tapped a link in the page: a link number of the page shown, or a URL.
        /// </summary>
        string trFollowLink(string strLink)
        {
            WebView webView = CurrentPage.Descendants().OfType<WebView>().FirstOrDefault();
            if (webView == null || !dictWeb.ContainsKey(webView))
            {
                return "no web view on this page";
            }
            WebState state = dictWeb[webView];
            int intLink;
            if (int.TryParse(strLink, out intLink) && intLink >= 1 && intLink <= state.Links.Count)
            {
                strLink = state.Links[intLink - 1];
            }
            Uri baseUri;
            if (!strLink.Contains("://") && Uri.TryCreate(trWithScheme(state.Url ?? ""), UriKind.Absolute, out baseUri))
            {
                strLink = new Uri(baseUri, strLink).ToString();
            }
            trLoad(webView, strLink);
            return string.Empty;
        }

        static string trWithScheme(string strUrl)
        {
            return strUrl.Contains("://") ? strUrl : "http://" + strUrl;
        }

        async void trLoad(WebView webView, string strUrl)
        {
            if (string.IsNullOrEmpty(strUrl))
            {
                return;
            }
            WebState state = dictWeb[webView];
            IWebViewController controller = webView;
            WebNavigatingEventArgs navigating = new WebNavigatingEventArgs(WebNavigationEvent.NewPage, webView.Source, strUrl);
            controller.SendNavigating(navigating);
            if (navigating.Cancel)
            {
                return;
            }

            state.Url = strUrl;
            state.Links.Clear();
            state.Scripts.Clear();
            WebNavigationResult result;
            try
            {
                // As on a phone, an address without its scheme does not load.
                UriBuilder uri = new UriBuilder(new Uri(strUrl));
                string strTarget;
                // Mapped hosts are fetched from another address, while the URL that the app sees
                // in Navigating and Navigated stays the original.
                if (settings.HostMap.TryGetValue(uri.Host, out strTarget))
                {
                    string[] hostPort = strTarget.Split(':');
                    uri.Host = hostPort[0];
                    uri.Port = hostPort.Length > 1 ? int.Parse(hostPort[1]) : 80;
                }
                // Only the HTML is fetched: no images, styles or scripts are loaded or run, unlike
                // in a phone's web view.
                using (HttpClient client = new HttpClient(new HttpClientHandler { CookieContainer = Cookies }) { Timeout = TimeSpan.FromSeconds(30) })
                using (HttpResponseMessage response = await client.GetAsync(uri.Uri))
                {
                    string strHtml = await response.Content.ReadAsStringAsync();
                    // Links are every double-quoted href in the text, found by pattern rather than
                    // by parsing the page, so hrefs inside scripts or comments count too.
                    state.Links.AddRange(Regex.Matches(strHtml, "href=\"([^\"]*)\"").Select(m => WebUtility.HtmlDecode(m.Groups[1].Value)));
                    state.Result = (int)response.StatusCode + " " + response.ReasonPhrase;
                    result = WebNavigationResult.Success;
                }
            }
            catch (TaskCanceledException)
            {
                state.Result = "timeout";
                result = WebNavigationResult.Timeout;
            }
            catch (Exception ex) when (ex is HttpRequestException || ex is UriFormatException || ex is NotSupportedException || ex is ArgumentException)
            {
                state.Result = "failed: " + ex.Message;
                result = WebNavigationResult.Failure;
            }
            // A phone's web view lays the page out and draws it before it reports the navigation.
            await Task.Delay(500);
            controller.SendNavigated(new WebNavigatedEventArgs(WebNavigationEvent.NewPage, webView.Source, strUrl, result));
        }
    }
}
