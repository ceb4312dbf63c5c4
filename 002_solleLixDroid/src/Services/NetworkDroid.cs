using Android.Content;
using Android.Net;

namespace solleLix.Droid.Services
{
    /// <summary>
    /// Connection checks on the active network, for NetworkConnectivityDroid.
    /// </summary>
    public static class NetworkDroid
    {
        public static bool IsConnected(Context context)
        {
            NetworkInfo info = ((ConnectivityManager)context.GetSystemService(Context.ConnectivityService)).ActiveNetworkInfo;
            return info != null && info.IsConnected;
        }

        /// <summary>
        /// Connected over Wi-Fi or Ethernet, or over mobile data faster than 2G.
        /// </summary>
        public static bool IsConnectedFast(Context context)
        {
            NetworkInfo info = ((ConnectivityManager)context.GetSystemService(Context.ConnectivityService)).ActiveNetworkInfo;
            if (info == null || !info.IsConnected)
            {
                return false;
            }
            if (info.Type != ConnectivityType.Mobile)
            {
                return true;
            }
            switch ((Android.Telephony.NetworkType)info.Subtype)
            {
                case Android.Telephony.NetworkType.Gprs:
                case Android.Telephony.NetworkType.Edge:
                case Android.Telephony.NetworkType.Cdma:
                case Android.Telephony.NetworkType.OneXrtt:
                case Android.Telephony.NetworkType.Iden:
                    return false;
                default:
                    return true;
            }
        }
    }
}
