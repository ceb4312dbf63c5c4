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
            // TelephonyManager's 2G network types: GPRS 1, EDGE 2, CDMA 4, 1xRTT 7, iDEN 11.
            switch (info.Subtype)
            {
                case 1:
                case 2:
                case 4:
                case 7:
                case 11:
                    return false;
                default:
                    return true;
            }
        }
    }
}
