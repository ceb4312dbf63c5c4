/*
 * Starts one merchant server for all tests, on a free loopback port, and starts each Phone pointed
 * at it through HostSettings. Tests then drive the phone with text commands through Run, and poll
 * its screen or log until a text appears. Login builds on WaitFor: the login screen must be
 * showing before it types. Test parallelization is turned off for the assembly.
 * Connectivity.IsSwitchedOff is static and the lazy server field has no lock, so tests running at
 * once would overwrite each other's network state.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using DeviceHost;
using g1Server;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace solleLix.Tests
{
    /// <summary>
    /// Starts the app on the device host's platform against an in-process merchant server.
    /// </summary>
    public static class Harness
    {
        /// <summary>
        /// Made on the first read of Server and kept for the whole run; nothing in this file stops
        /// it.
        /// </summary>
        static MerchantServer server;

        /// <summary>
        /// Login types these by default. trFindMerchant checks them against the server's data file.
        /// </summary>
        public const string strMerchantId = "100121";
        public const string strMerchantPass = "246810";

        /// <summary>
        /// Uses the merchants.json beside the test binaries. Every later read returns the same
        /// instance.
        /// </summary>
        public static MerchantServer Server => server ?? (server = StartServer(Path.Combine(AppContext.BaseDirectory, "merchants.json")));

        /// <summary>
        /// Each call gets its own port and its own new outbox folder. A test can therefore run a
        /// second server with other data beside the shared one, and the two never share a
        /// reset-requests.txt.
        /// </summary>
        public static MerchantServer StartServer(string strDataFile)
        {
            MerchantServer merchantServer = new MerchantServer(FreePort(), strDataFile, NewDir());
            merchantServer.Start();
            return merchantServer;
        }

        public static string NewDir()
        {
            // The GUID in the name makes every call give a new, empty folder. The folders are not
            // deleted here.
            return Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "solleLix-" + Guid.NewGuid().ToString("N"))).FullName;
        }

        static int FreePort()
        {
            // Port 0 makes the OS pick an unused port. The listener is stopped before returning,
            // so that MerchantServer's HttpListener can bind the same port.
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int intPort = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return intPort;
        }

        /// <summary>
        /// Leaving strDataDir null gives the phone an empty folder. Passing a folder from an
        /// earlier call starts the new phone on that phone's files.
        /// </summary>
        public static Phone StartPhone(string strDataDir = null, string strRootPage = null, MerchantServer merchantServer = null, bool isPermitted = true, bool isOnline = true)
        {
            merchantServer = merchantServer ?? Server;
            // This is set on every call, so an offline test does not leave later phones offline.
            // While it is true, NetworkAccess returns None.
            Xamarin.Essentials.Connectivity.IsSwitchedOff = !isOnline;
            // trServe answers any POST with trAnswerPost whatever its path, so the path in
            // ServerUrl is not checked.
            HostSettings settings = new HostSettings
            {
                DataDir = strDataDir ?? NewDir(),
                ServerUrl = merchantServer.BaseUrl + "/cgi-bin/oneCore69.cgi",
                RootPage = strRootPage,
                IsPermissionRefused = !isPermitted
            };
            string strStation = new Uri(merchantServer.BaseUrl).Authority;
            settings.HostMap["192.168.0.72"] = strStation;
            settings.HostMap["192.168.0.73"] = strStation;
            Phone phone = new Phone();
            phone.Start(settings);
            return phone;
        }

        /// <summary>
        /// Waits until the screen shows the text, and returns the screen.
        /// </summary>
        public static string WaitFor(Phone phone, string strText, int intSeconds = 20)
        {
            // The screen is read once before the loop, so a screen that already shows the text
            // returns at once. After that it is read again every 200 ms, about 100 times in the
            // default 20 seconds.
            Stopwatch watch = Stopwatch.StartNew();
            string strScreen = phone.Run("show");
            while (!strScreen.Contains(strText) && watch.Elapsed.TotalSeconds < intSeconds)
            {
                Thread.Sleep(200);
                strScreen = phone.Run("show");
            }
            // On timeout this fails the test, with the last screen and the log in the message.
            Assert.True(strScreen.Contains(strText), "waited for \"" + strText + "\" on:\n" + strScreen + "\nlog:\n" + phone.Log);
            return strScreen;
        }

        public static void WaitForLog(Phone phone, string strText, int intSeconds = 20)
        {
            Stopwatch watch = Stopwatch.StartNew();
            // Only phone.Log is polled here; no command is sent to the phone.
            while (!phone.Log.Contains(strText) && watch.Elapsed.TotalSeconds < intSeconds)
            {
                Thread.Sleep(200);
            }
            Assert.True(phone.Log.Contains(strText), "waited for \"" + strText + "\" in the log:\n" + phone.Log);
        }

        /// <summary>
        /// Types the merchant's ID and password on the login screen and waits for the main screen.
        /// </summary>
        public static string Login(Phone phone, string strId = strMerchantId, string strPass = strMerchantPass, bool isRemembered = false)
        {
            // If the login screen does not show within 20 seconds, the test fails before anything
            // is typed.
            WaitFor(phone, "screen: trLoginPage");
            phone.Run("type trIdTB " + strId);
            phone.Run("type trPassTB " + strPass);
            // The checkbox is set explicitly either way rather than left as found.
            phone.Run((isRemembered ? "check" : "uncheck") + " trSaveLoginCB");
            phone.Run("click trLoginBut");
            // Returns the first polled screen that contains "-> 200 OK". If no screen does within
            // 20 seconds, WaitFor fails the test.
            return WaitFor(phone, "-> 200 OK");
        }
    }
}
