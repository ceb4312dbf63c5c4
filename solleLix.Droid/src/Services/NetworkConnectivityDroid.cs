/*
 * Android side of the app's network interface. It reports connectivity and Wi-Fi state, lists
 * scanned access points, adds, connects to and forgets saved Wi-Fi configurations, and switches
 * the radio on or off. Managers are fetched from the system on each call, some through the stored
 * application context and some through the current activity. Results come back as booleans,
 * integers, or text beginning with "Done:" or "Error:", which callers must test by prefix. Most
 * connect methods quote the SSID, add a configuration, find it again in the saved list by quoted
 * SSID, then disconnect and enable it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.NetworkInformation;
using System.Threading.Tasks;
using Android.Media;
using Android.Content;
using Android.Net;
using Android.Net.Wifi;
using Android.OS;
using System.Collections;
using System.Data;
using Java.Lang;
using Java.Interop;
using obleRex;
using Plugin.CurrentActivity;
using System.Net.Sockets;
using System.Diagnostics.Contracts;

namespace solleLix.Droid.Services
{
    public class NetworkConnectivityDroid : solleLix.Services.INetwork
    {
        /// <summary>
        /// Application context, captured when the instance is created; methods using it do not need
        /// an activity in the foreground.
        /// </summary>
        Android.Content.Context context = Android.App.Application.Context;
        /// <summary>
        /// When registered with ConnectivityManager, binds the whole process to the network that
        /// becomes available, so later connections go through that network.
        /// </summary>
        private class NetworkCallback : global::Android.Net.ConnectivityManager.NetworkCallback
        {
            private global::Android.Net.ConnectivityManager connection_manager;

            public System.Action NetworkAvailable { get; set; }

            public override void OnAvailable(global::Android.Net.Network network)
            {
                g1Util.trDebug("10 6");
                base.OnAvailable(network);
                // The manager comes from the current activity at each availability event, so an
                // activity must exist when the event arrives.
                this.connection_manager = CrossCurrentActivity.Current.Activity.GetSystemService(global::Android.Content.Context.ConnectivityService) as global::Android.Net.ConnectivityManager;
                g1Util.trDebug("10 7");
                // The binding lasts until the process is bound to another network or unbound with
                // null.
                this.connection_manager.BindProcessToNetwork(network);
                g1Util.trDebug("10 8");
            }

            public override void OnUnavailable()
            {
                g1Util.trDebug("10 9");
                base.OnUnavailable();
                g1Util.trDebug("10 10");
            }
        }

        public bool IsConnected()
        {
            // Both connection checks are handed to NetworkDroid with the stored application
            // context.
            return (NetworkDroid.IsConnected(context));
        }

        public bool IsConnectedFast()
        {
            return (NetworkDroid.IsConnectedFast(context));
        }

        public bool IsMobileDataConnected()
        {
            var aActivity = CrossCurrentActivity.Current.Activity;
            ConnectivityManager connMan;
            connMan = (ConnectivityManager)aActivity.GetSystemService(Context.ConnectivityService);
            // True only when the cellular link reports connected and an active connected network
            // also exists; null cellular info gives false.
            NetworkInfo cellNetInfo = connMan.GetNetworkInfo(ConnectivityType.Mobile);

            return ((cellNetInfo != null && cellNetInfo.IsConnected && (this.IsNetworkAvailable())));
        }

        public bool IsNetworkAvailable()
        {
            var aActivity = CrossCurrentActivity.Current.Activity;
            ConnectivityManager connMan;
            connMan = (ConnectivityManager)aActivity.GetSystemService(Context.ConnectivityService);
            // ActiveNetworkInfo is the default network of any type, not only Wi-Fi, and is null
            // when no network is active.
            NetworkInfo activeWifiNetInfo = connMan.ActiveNetworkInfo;

            return (activeWifiNetInfo != null && activeWifiNetInfo.IsConnected);
        }

        public bool isWifiOpen()
        {
            WifiManager wifiMgr = (WifiManager)context.GetSystemService(Context.WifiService);
            // Reports whether the radio is on, not whether it is joined to an access point.
            if (wifiMgr.IsWifiEnabled)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// async void, so callers cannot await it. Above Pie (API 29 and later) the radio is
        /// switched through RunCommand's root shell; up to Pie SetWifiEnabled is called directly.
        /// Any strOpt other than "yes", null included, turns Wi-Fi off.
        /// </summary>
        public async void trWifiCtrl(string strOpt)
        {
            WifiManager wifiMgr = (WifiManager)context.GetSystemService(Context.WifiService);

            if (strOpt == "yes")
            {
                if (Android.OS.Build.VERSION.SdkInt > BuildVersionCodes.P)
                {
                    await RunCommand(true);
                }
                else
                {
                    wifiMgr.SetWifiEnabled(true);
                }
            }
            else
            {
                if (Android.OS.Build.VERSION.SdkInt > BuildVersionCodes.P)
                {
                    await RunCommand(false);
                }
                else
                {
                    wifiMgr.SetWifiEnabled(false);
                }

            }
        }

        /// <summary>
        /// Switches Wi-Fi through a root shell; needs a device that grants su.
        /// </summary>
        public async System.Threading.Tasks.Task RunCommand(bool isEnable)
        {
            try
            {
                // If su cannot be started, Exec throws an IOException, which the outer catch
                // prints.
                global::Java.Lang.Process su = Java.Lang.Runtime.GetRuntime().Exec("su");
                global::Java.IO.DataOutputStream outputStream = new global::Java.IO.DataOutputStream(su.OutputStream);
                // Writing and waiting run on a thread-pool thread, so WaitFor does not block the
                // calling thread.
                await System.Threading.Tasks.Task.Run(() =>
                {
                    if (isEnable)
                    {
                        outputStream.WriteBytes("svc wifi enable\n");
                    }
                    else
                    {
                        outputStream.WriteBytes("svc wifi disable\n");
                    }
                    outputStream.Flush();

                    // exit ends the root shell, which lets WaitFor return after the svc command
                    // has run.
                    outputStream.WriteBytes("exit\n");
                    outputStream.Flush();
                    try
                    {
                        su.WaitFor();
                    }
                    catch (InterruptedException e)
                    {
                        e.PrintStackTrace();
                    }

                    return;
                });
            }
            catch (global::Java.IO.IOException e)
            {
                e.PrintStackTrace();
            }
        }

        /// <summary>
        /// Returns a level from 0 to 4 (five levels), e.g. an RSSI of -50 dBm gives 4 and -100 dBm
        /// gives 0.
        /// </summary>
        public int trGetWifiStrengthCtrl()
        {
            // Initialize
            Android.Content.Context context = Android.App.Application.Context;
            Android.Net.Wifi.WifiManager wifiManager = null;

            // Set WifiManager
            wifiManager = (Android.Net.Wifi.WifiManager)context.GetSystemService(Context.WifiService);
            if (null == wifiManager)
            {
                // 2022 lies outside the 0 to 4 range, so callers can tell a failed read from a
                // weak signal.
                return 2022;
            }

            // Set Level
            int calLevel = 5;

            Android.Net.Wifi.WifiInfo wifiInfo = null;
            // Set WiFiInfo
            wifiInfo = wifiManager.ConnectionInfo;

            if (null == wifiInfo)
            {
                return 2022;
            }

            // Set Rssi
            int ret = Android.Net.Wifi.WifiManager.CalculateSignalLevel(wifiInfo.Rssi, calLevel);

            // Return Strength
            return ret;
        }

        /// <summary>
        /// Returns the raw RSSI in dBm (a negative value such as -60) while Wi-Fi is enabled, and 0
        /// when the manager is missing or the radio is off.
        /// </summary>
        public int trGetWifiSignal()
        {
            int rssi = 0;

            var aActivity = CrossCurrentActivity.Current.Activity;
            WifiManager wifiManager = (WifiManager)aActivity.GetSystemService(Context.WifiService);

            if (wifiManager != null && wifiManager.IsWifiEnabled)
            {
                var wifiInfo = wifiManager.ConnectionInfo;
                rssi = wifiInfo.Rssi;
            }
            else
            {
                rssi = 0;
            }

            return rssi;
        }

        /// <summary>
        /// Builds one "SSID,strength,capabilities" string for each distinct SSID, with strength on
        /// a 0 to 99 scale. Only the first result for each SSID is kept, so other access points
        /// with the same name, and all hidden networks with empty SSIDs, collapse into one entry.
        /// The list is empty when Wi-Fi is off.
        /// </summary>
        public ArrayList trGetWifiListCtrl()
        {
            ArrayList ret = new ArrayList();
            var ssidList = new List<string>();

            WifiManager wifiMgr = (WifiManager)context.GetSystemService(Context.WifiService);
            if (wifiMgr.IsWifiEnabled)
            {
                // Uses the results of the last system scan; no new scan is started here.
                var resultList = wifiMgr.ScanResults;
                foreach (var result in resultList)
                {
                    int strength = WifiManager.CalculateSignalLevel(result.Level, 100);
                    if (!ssidList.Contains(result.Ssid))
                    {
                        ssidList.Add(result.Ssid);
                        ret.Add(string.Format("{0},{1},{2}", result.Ssid, strength, result.Capabilities));
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// Removes every saved entry whose Ssid equals strSsid exactly. Unlike
        /// trRemoveStoredWifiList, no quotes are added here, so strSsid must already be quoted
        /// ("\"Home\"") to match the stored names that the rest of this class compares against.
        /// </summary>
        public void trForgetWifiCtrl(string strSsid)
        {
            WifiManager wifiMgr = (WifiManager)context.GetSystemService(Context.WifiService);

            var configuredNetworks = wifiMgr.ConfiguredNetworks;
            for (var i = 0; i < configuredNetworks.Count; i++)
            {
                global::Android.Util.Log.Debug("Tag",
                  "i = " + i + "SSID = " + configuredNetworks[i].Ssid + " netId = " + configuredNetworks[i].NetworkId);
                if (configuredNetworks[i].Ssid == strSsid)
                {
                    wifiMgr.RemoveNetwork(configuredNetworks[i].NetworkId);
                }
            }
        }

        public void trForgetAllWifiCtrl()
        {
            WifiManager wifiMgr = (WifiManager)context.GetSystemService(Context.WifiService);

            // Only the configuration of the network currently in use is removed, found through
            // ConnectionInfo.NetworkId, which is -1 when not connected.
            var _netId = wifiMgr.ConnectionInfo.NetworkId;
            wifiMgr.RemoveNetwork(_netId);
            wifiMgr.SaveConfiguration();
        }

        /// <summary>
        /// Turns Wi-Fi on if needed, builds a configuration whose security bits follow the scan
        /// capabilities string, adds it, then enables the first saved entry with the quoted SSID.
        /// Returns "Done:" text when EnableNetwork succeeds and "Error:" text otherwise, including
        /// when any exception is thrown.
        /// </summary>
        public string trConnectWifiCtrl(string strSSID, string strPass, string strCap)
        {
            string trRes = string.Empty;
            int found;

            try
            {
                WifiManager wifiMgr = (WifiManager)context.GetSystemService(Context.WifiService);
                //turn on wifi
                if (!wifiMgr.IsWifiEnabled)
                {
                    wifiMgr.SetWifiEnabled(true);
                }
                string formattedSsid = "\"" + strSSID + "\""; //formatted ssid contains quotes.
                string formattedPassword = "\"" + strPass + "\""; //formatted password contains quotes.

                WifiConfiguration wifiConfig = new WifiConfiguration();
                wifiConfig.Ssid = formattedSsid;

                // WEP is tested before WPA, so a string containing both takes this branch;
                // "[WPA2-PSK-CCMP][ESS]" takes the WPA branch, and a null strCap throws and ends
                // in the error text.
                if (strCap.Contains("WEP"))
                {
                    // Each Set turns on one bit of the matching BitSet; the indices are positions
                    // in Android's WifiConfiguration constant classes.
                    wifiConfig.AllowedKeyManagement.Set(0);
                    wifiConfig.AllowedProtocols.Set(1);
                    wifiConfig.AllowedProtocols.Set(0);
                    wifiConfig.AllowedAuthAlgorithms.Set(0);
                    wifiConfig.AllowedAuthAlgorithms.Set(1);
                    wifiConfig.AllowedPairwiseCiphers.Set(2); //CCMP
                    wifiConfig.AllowedPairwiseCiphers.Set(1); //TKIP
                    wifiConfig.AllowedGroupCiphers.Set(0); //WEP40
                    wifiConfig.AllowedGroupCiphers.Set(1); //WEP104...OLD

                    wifiConfig.PreSharedKey = formattedPassword;
                }
                else if (strCap.Contains("WPA"))
                {
                    wifiConfig.AllowedProtocols.Set(1);
                    wifiConfig.AllowedProtocols.Set(0);
                    wifiConfig.AllowedKeyManagement.Set(1);
                    wifiConfig.AllowedPairwiseCiphers.Set(2); //CCMP
                    wifiConfig.AllowedPairwiseCiphers.Set(1); //TKIP
                    wifiConfig.AllowedGroupCiphers.Set(0); //WEP40
                    wifiConfig.AllowedGroupCiphers.Set(1); //WEP104...OLD
                    wifiConfig.AllowedGroupCiphers.Set(3); //CCMP
                    wifiConfig.AllowedGroupCiphers.Set(2); //TKIP
                    wifiConfig.PreSharedKey = formattedPassword;
                }
                else
                { //OPEN
                    wifiConfig.AllowedKeyManagement.Set(0);
                    wifiConfig.AllowedProtocols.Set(1);
                    wifiConfig.AllowedProtocols.Set(0);
                    wifiConfig.AllowedAuthAlgorithms.Set(0);
                    wifiConfig.AllowedPairwiseCiphers.Set(2); //CCMP
                    wifiConfig.AllowedPairwiseCiphers.Set(1); //TKIP
                    wifiConfig.AllowedGroupCiphers.Set(0); //WEP40
                    wifiConfig.AllowedGroupCiphers.Set(1); //WEP104...OLD
                    wifiConfig.AllowedGroupCiphers.Set(3); //CCMP
                    wifiConfig.AllowedGroupCiphers.Set(2); //TKIP
                }

                // The id returned by AddNetwork is not used; the first saved entry whose quoted
                // Ssid matches is the one enabled.
                var addRes = wifiMgr.AddNetwork(wifiConfig);
                var network = wifiMgr.ConfiguredNetworks.FirstOrDefault(n => n.Ssid == formattedSsid);

                if (network == null)
                    found = 0;
                else
                    found = 1;

                if (found > 0)
                {
                    wifiMgr.Disconnect();
                    // The true argument asks the system to connect to this network now.
                    var enableRes = wifiMgr.EnableNetwork(network.NetworkId, true);

                    if (enableRes)
                        trRes = "Done: Wifi connecting...\nPlease wait";
                    else
                    {
                        trRes = "Error: Cannot connect to " + strSSID;
                    }
                }
                else
                {
                    trRes = "Error: Cannot connect to " + strSSID;
                }

            }
            catch (System.Exception e)
            {
                trRes = "Error: Cannot connect to " + strSSID;
            }

            return (trRes);
        }

        /// <summary>
        /// Adds a configuration holding only the quoted SSID and quoted pre-shared key, then
        /// enables the first saved entry with that SSID and calls Reconnect. Returns "Error:" text
        /// when no such entry is saved, and "Done:" text only when both enabling and reconnecting
        /// report success.
        /// </summary>
        public string ConnectToWifi(string strSSID, string strPass)
        {
            string trRes = string.Empty;

            string ssid = "\"" + strSSID + "\"";
            string password = "\"" + strPass + "\"";

            WifiConfiguration wifiConfiguration = new WifiConfiguration
            {
                Ssid = ssid,
                PreSharedKey = password
            };

            var aActivity = CrossCurrentActivity.Current.Activity;
            // JavaCast converts the Java object returned by GetSystemService through the Java
            // bridge, where most other methods here use a plain C# cast.
            WifiManager wifiManager = aActivity.GetSystemService(Context.WifiService).JavaCast<WifiManager>();

            int networkId = wifiManager.AddNetwork(wifiConfiguration);

            var wifiConfig = wifiManager.ConfiguredNetworks.FirstOrDefault(n => n.Ssid == ssid);

            if (wifiConfig == null)
            {
                trRes = "Error:Didn't find the network, not connecting.";
                return (trRes);
            }

            wifiManager.Disconnect();
            var successful = wifiManager.EnableNetwork(wifiConfig.NetworkId, true);

            // Both EnableNetwork and Reconnect must succeed.
            var reconnected = wifiManager.Reconnect();

            if (successful && reconnected)
                trRes = "Done: Wifi connecting...\nPlease wait";
            else
                trRes = "Error: Cannot connect to " + strSSID;

            return (trRes);
        }

        /// <summary>
        /// Builds a configuration with the quoted SSID and key-management bit 0 only, and tries
        /// UpdateNetwork when AddNetwork returns -1. trRes starts empty and becomes "Error:" text
        /// when both calls return -1. Any saved entry with the quoted SSID then overwrites it with
        /// "Done:" text, so a valid id with no matching entry returns an empty string.
        /// </summary>
        public string tConnectToSSID(string SSID, string password)
        {
            string trRes = string.Empty;

            WifiConfiguration conf = new WifiConfiguration();
            conf.Ssid = "\"" + SSID + "\"";
            conf.AllowedKeyManagement.Set(0);

            WifiManager wifiManager = (WifiManager)context.GetSystemService(Context.WifiService);

            int netId = wifiManager.AddNetwork(conf);

            if (netId == -1)
                netId = wifiManager.UpdateNetwork(conf);

            if (netId == -1)
                trRes = "Error: Cannot connect to " + SSID;

            var list = wifiManager.ConfiguredNetworks;

            foreach (var wifiItem in list)
            {
                // The loop does not stop at a match, so each saved entry with this SSID is
                // disconnected, enabled and reconnected in turn.
                if (wifiItem.Ssid.Equals("\"" + SSID + "\""))
                {
                    wifiManager.Disconnect();
                    wifiManager.EnableNetwork(wifiItem.NetworkId, true);
                    wifiManager.Reconnect();

                    trRes = "Done: Wifi connecting...\nPlease wait";
                }
            }

            return (trRes);
        }

        /// <summary>
        /// Adds a WPA-PSK configuration from the SSID and password and, when AddNetwork gives an id
        /// other than -1, enables and reconnects by that id directly. The result text depends only
        /// on that id; the enable and reconnect results do not change it.
        /// </summary>
        public string trConnectWifiAndroid10(string strSSID, string strPass)
        {
            string trRes = string.Empty;

            var aActivity = CrossCurrentActivity.Current.Activity;

            WifiManager wifiManager = (WifiManager)aActivity.GetSystemService(Context.WifiService);

            var wifiConfig = new WifiConfiguration();
            wifiConfig.Ssid = "\"" + strSSID + "\"";
            wifiConfig.PreSharedKey = "\"" + strPass + "\"";
            wifiConfig.AllowedKeyManagement.Set((int)KeyManagementType.WpaPsk);

            var networkId = wifiManager.AddNetwork(wifiConfig);

            if (networkId != -1)
            {
                wifiManager.Disconnect();
                wifiManager.EnableNetwork(networkId, true);
                wifiManager.Reconnect();
            }
            if (networkId != -1)
                trRes = "Done:Connected to Wi-Fi network.";
            else
                trRes = "Error:Failed to connect to Wi-Fi network.";

            return (trRes);
        }

        /// <summary>
        /// Integer form of tConnectToSSID. Returns 1 as soon as the first saved entry with the
        /// quoted SSID has been enabled, and 0 when AddNetwork and UpdateNetwork both return -1 or
        /// no saved entry matches.
        /// </summary>
        public int ConnectToSSID(string SSID, string password)
        {
            int trRes = 0; //default fail

            WifiConfiguration conf = new WifiConfiguration();
            conf.Ssid = "\"" + SSID + "\"";
            conf.AllowedKeyManagement.Set(0);

            WifiManager wifiManager = (WifiManager)context.GetSystemService(Context.WifiService);

            int netId = wifiManager.AddNetwork(conf);

            if (netId == -1)
                netId = wifiManager.UpdateNetwork(conf);

            if (netId == -1)
                return 0;

            var list = wifiManager.ConfiguredNetworks;

            foreach (var wifiItem in list)
            {
                if (wifiItem.Ssid.Equals("\"" + SSID + "\""))
                {
                    wifiManager.Disconnect();
                    wifiManager.EnableNetwork(wifiItem.NetworkId, true);
                    wifiManager.Reconnect();
                    return 1;

                }
            }

            return (trRes);
        }

        /// <summary>
        /// Removes every saved entry whose Ssid equals the quoted strSsid and saves once after the
        /// loop; callers pass the bare name here, since the quotes are added by this method.
        /// </summary>
        public void trRemoveStoredWifiList(string strSsid)
        {
            WifiManager wifiMgr = (WifiManager)context.GetSystemService(Context.WifiService);

            var configuredNetworks = wifiMgr.ConfiguredNetworks;
            foreach (var networks in configuredNetworks)
            {
                if (networks.Ssid.Equals("\"" + strSsid + "\""))
                {
                    wifiMgr.RemoveNetwork(networks.NetworkId);
                }
            }

            wifiMgr.SaveConfiguration();
        }

        /// <summary>
        /// Returns the SSID as ConnectionInfo reports it, quotes included, only when the supplicant
        /// state is Completed; otherwise null.
        /// </summary>
        public string GetCurrentSSID()
        {
            WifiManager wifiManager = (WifiManager)context.GetSystemService(Context.WifiService);

            if (wifiManager.ConnectionInfo.SupplicantState == SupplicantState.Completed)
            {
                return wifiManager.ConnectionInfo.SSID;
            }
            else
            {
                return null;
            }
        }

        public string trGetSSID()
        {
            WifiManager wifiManager = (WifiManager)Android.App.Application.Context.GetSystemService(Context.WifiService);

            // The SSID comes back with quotes; when not connected it is a placeholder rather than
            // empty, and that is no network.
            if (wifiManager != null && !string.IsNullOrEmpty(wifiManager.ConnectionInfo.SSID) && wifiManager.ConnectionInfo.SSID != "<unknown ssid>")
            {
                // For a network named Home this gives "Done: \"Home\"", with the quotes kept.
                return "Done: " + wifiManager.ConnectionInfo.SSID;
            }

            return "Error: WiFiManager is NULL";
        }

        public string trGetConnectedWifi()
        {
            string trRes = string.Empty;

            WifiManager wifiManager = (WifiManager)Android.App.Application.Context.GetSystemService(Context.WifiService);

            // The quotes are removed from the returned name; the "0x" and "<unknown ssid>"
            // placeholders and a null manager all give the same error text.
            if (wifiManager != null && !string.IsNullOrEmpty(wifiManager.ConnectionInfo.SSID))
            {
                trRes = wifiManager.ConnectionInfo.SSID;

                if (trRes == "0x" || trRes == "<unknown ssid>")
                    return "Error:WiFiManager is NULL";

                // Every quote is removed, e.g. "\"Home\"" becomes "Home".
                if (trRes.Contains("\""))
                    trRes = trRes.Replace("\"", "");

                return trRes;
            }

            return ("Error:WiFiManager is NULL");
        }

        /// <summary>
        /// Disconnects and deletes the saved configuration of the network in use, then saves, so
        /// that network is not rejoined automatically. ConnectionInfo is read before Disconnect, so
        /// its NetworkId belongs to the connection as it was. Does nothing when Wi-Fi is off.
        /// </summary>
        public void trDisconnectConnectedWifi()
        {
            string trRes = string.Empty;

            var aActivity = CrossCurrentActivity.Current.Activity;
            WifiManager wifiManager = aActivity.GetSystemService(Context.WifiService).JavaCast<WifiManager>();

            if (wifiManager.IsWifiEnabled)
            {
                var connectionInfo = wifiManager.ConnectionInfo;

                wifiManager.Disconnect();
                var netId = connectionInfo.NetworkId;
                wifiManager.RemoveNetwork(netId);
                wifiManager.SaveConfiguration();
            }
        }

        public DataTable trGetSavedNetwork()
        {
            // The table has a single "name" column with one row for each saved network, quotes
            // stripped; it is empty when Wi-Fi is off.
            DataTable dt = new DataTable();
            DataRow workRow = null;

            dt.Columns.Add("name");

            var aActivity = CrossCurrentActivity.Current.Activity;
            WifiManager wifiManager = aActivity.GetSystemService(Context.WifiService).JavaCast<WifiManager>();

            if (wifiManager.IsWifiEnabled)
            {
                var wificfg = wifiManager.ConfiguredNetworks;

                foreach (var wifiItem in wificfg)
                {
                    string ssid = wifiItem.Ssid;
                    string Bssid = wifiItem.Bssid;
                    string pass = wifiItem.PreSharedKey;

                    ssid = ssid.Replace("\"", "");

                    g1Util.trDebug("saved ssid : " + ssid);

                    workRow = dt.NewRow();
                    workRow["name"] = ssid;

                    dt.Rows.Add(workRow);
                }
            }

            return dt;
        }

        /// <summary>
        /// Removes only the first saved entry whose Ssid equals the quoted strSSID and saves
        /// straight away; does nothing when Wi-Fi is off.
        /// </summary>
        public void trForgetSavedNetwork(string strSSID)
        {
            var aActivity = CrossCurrentActivity.Current.Activity;
            WifiManager wifiManager = aActivity.GetSystemService(Context.WifiService).JavaCast<WifiManager>();

            if (wifiManager.IsWifiEnabled)
            {
                var wificfg = wifiManager.ConfiguredNetworks;

                foreach (var wifiItem in wificfg)
                {
                    if (wifiItem.Ssid.Equals("\"" + strSSID + "\""))
                    {
                        wifiManager.RemoveNetwork(wifiItem.NetworkId);
                        wifiManager.SaveConfiguration();
                        break;
                    }
                }
            }
        }
    }
}
