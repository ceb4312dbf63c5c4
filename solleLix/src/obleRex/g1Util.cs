using System.Diagnostics;
using System.Text;

namespace obleRex
{
    /// <summary>
    /// Debug trace and text helpers shared by the pages, obleRex and the Android services.
    /// </summary>
    public class g1Util
    {
        public static void trDebug(string strMsg)
        {
            Debug.WriteLine(strMsg);
        }

        public static void trDebug(int intValue, bool isShow)
        {
            if (isShow)
            {
                trDebug(intValue.ToString());
            }
        }

        public static byte[] ASCiiToByteArray(string strInput)
        {
            return Encoding.ASCII.GetBytes(strInput);
        }
    }
}
