/*
 * Produces a device key by making sure phone permission is granted through Plugin.Permissions,
 * asking the platform IHardwareInfo service for its raw key and returning that key's MD5 digest as
 * hex. If the permission is refused, the error string is returned instead and no key is read.
 */
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;
using System;
using System.Linq;
using System.Text;
using System.Threading.Tasks;

namespace obleRex
{
    class g1HwdCore
    {
        public async static Task<string> trGetHardwareKey()
        {
            string strReturn = string.Empty;

            int intErr = 0;

            // The user is prompted only when the permission is not already granted.
            if (await CrossPermissions.Current.CheckPermissionStatusAsync<PhonePermission>() != PermissionStatus.Granted)
            {
                if (await CrossPermissions.Current.RequestPermissionAsync<PhonePermission>() != PermissionStatus.Granted)
                {
                    intErr = 1;
                    strReturn = "Error:App need to access your phone state!";
                }
            }

            if (intErr == 0)
            {
                strReturn = Xamarin.Forms.DependencyService.Get<IHardwareInfo>().trGetHardwareKey();

                strReturn = trConvertMD5Format(strReturn);

            }
            return strReturn;
        }


        /// <summary>
        /// Each of the 16 digest bytes is written as two lowercase hex digits with "x2", giving a
        /// 32-character string.
        /// </summary>
        public static string trConvertMD5Format(string strData)
        {
            StringBuilder sb = new StringBuilder();

            System.Security.Cryptography.MD5CryptoServiceProvider MD5 =
                    new System.Security.Cryptography.MD5CryptoServiceProvider();

            byte[] hash = MD5.ComputeHash(new UTF8Encoding().GetBytes(strData));

            for (int i = 0; i < hash.Length; i++)
            {
                sb.Append(hash[i].ToString("x2"));
            }

            return sb.ToString();
        }

    }
}
