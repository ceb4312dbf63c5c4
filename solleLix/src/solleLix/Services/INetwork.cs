/*
 * Network and Wi-Fi contract covering connectivity checks, Wi-Fi toggling, signal strength,
 * scanning, saved-network listing and removal, and several connect calls that take an SSID and
 * password.
 */
using System.Collections;
using System.Data;

namespace solleLix.Services
{
    public interface INetwork
    {

        bool IsConnected();
        bool IsConnectedFast();
        bool IsMobileDataConnected();
        bool IsNetworkAvailable();
        bool isWifiOpen();
        void trWifiCtrl(string strOpt);
        int trGetWifiStrengthCtrl();
        /// <summary>
        /// Returns an untyped ArrayList, so callers must cast each entry.
        /// </summary>
        ArrayList trGetWifiListCtrl();
        void trForgetWifiCtrl(string strSsid);
        void trForgetAllWifiCtrl();
        string trConnectWifiCtrl(string strSSID, string strPass, string strCap);
        string trConnectWifiAndroid10(string strSSID, string strPass);
        string ConnectToWifi(string strSSID, string strPass);
        string tConnectToSSID(string strSSID, string strPass);
        string trGetSSID();

        /// <summary>
        /// Unlike the other connect calls, this one returns an int rather than a string.
        /// </summary>
        int ConnectToSSID(string SSID, string password);

        void trRemoveStoredWifiList(string strSsid);

        string GetCurrentSSID();
        string trGetConnectedWifi();
        void trDisconnectConnectedWifi();
        /// <summary>
        /// Saved networks come back as a System.Data DataTable, which is why System.Data is
        /// imported.
        /// </summary>
        DataTable trGetSavedNetwork();
        void trForgetSavedNetwork(string strSSID);
    }
}
