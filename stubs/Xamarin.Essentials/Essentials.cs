// Stand-in for Xamarin.Essentials (Permissions, Connectivity, DeviceDisplay, SecureStorage) on this
// machine, which has no phone: only the members that solleLix calls. The device host switches the
// permission dialog's answer and the network, so that the refused and offline paths can be tried.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;
using System.Text;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public enum PermissionStatus
    {
        Unknown,
        Denied,
        Disabled,
        Granted,
        Restricted
    }

    public static class Permissions
    {
        static readonly HashSet<string> setAsked = new HashSet<string>();

        /// <summary>
        /// What the permission dialog answers when the app asks; the device host sets it.
        /// </summary>
        public static PermissionStatus DialogAnswer { get; set; } = PermissionStatus.Granted;

        public abstract class BasePermission
        {
        }

        public class StorageRead : BasePermission
        {
        }

        public class StorageWrite : BasePermission
        {
        }

        public class Phone : BasePermission
        {
        }

        public class Camera : BasePermission
        {
        }

        public class LocationWhenInUse : BasePermission
        {
        }

        /// <summary>
        /// As on Android, a permission reads as Denied until the user grants it in the dialog;
        /// once the host refuses, granted permissions read as revoked.
        /// </summary>
        public static Task<PermissionStatus> CheckStatusAsync<T>() where T : BasePermission, new()
        {
            lock (setAsked)
            {
                bool isGranted = DialogAnswer == PermissionStatus.Granted && setAsked.Contains(typeof(T).Name);
                return Task.FromResult(isGranted ? PermissionStatus.Granted : PermissionStatus.Denied);
            }
        }

        public static Task<PermissionStatus> RequestAsync<T>() where T : BasePermission, new()
        {
            lock (setAsked)
            {
                setAsked.Add(typeof(T).Name);
                return Task.FromResult(DialogAnswer);
            }
        }
    }

    public enum NetworkAccess
    {
        Unknown,
        None,
        Local,
        ConstrainedInternet,
        Internet
    }

    public static class Connectivity
    {
        /// <summary>
        /// The device host turns the phone's network off and on with this.
        /// </summary>
        public static bool IsSwitchedOff { get; set; }

        public static NetworkAccess NetworkAccess
        {
            get
            {
                if (IsSwitchedOff || !NetworkInterface.GetIsNetworkAvailable())
                {
                    return NetworkAccess.None;
                }
                return NetworkAccess.Internet;
            }
        }
    }

    public enum DisplayOrientation
    {
        Unknown,
        Portrait,
        Landscape
    }

    public struct DisplayInfo
    {
        public DisplayInfo(DisplayOrientation orientation)
        {
            Orientation = orientation;
        }

        public DisplayOrientation Orientation { get; }
    }

    public static class DeviceDisplay
    {
        /// <summary>
        /// The device host's screen is a phone held upright.
        /// </summary>
        public static DisplayInfo MainDisplayInfo => new DisplayInfo(DisplayOrientation.Portrait);
    }

    /// <summary>
    /// Stands in for the phone's keystore-backed store: a file in the documents folder, which
    /// the device host keeps in its data folder. Values are kept in Base64, not encrypted.
    /// </summary>
    public static class SecureStorage
    {
        static readonly object objLock = new object();

        static string StoreFile => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), ".securestorage");

        static Dictionary<string, string> trRead()
        {
            if (!File.Exists(StoreFile))
            {
                return new Dictionary<string, string>();
            }
            return File.ReadAllLines(StoreFile).Select(strLine => strLine.Split('=')).ToDictionary(arr => arr[0], arr => Encoding.UTF8.GetString(Convert.FromBase64String(arr[1])));
        }

        static void trWrite(Dictionary<string, string> dict)
        {
            File.WriteAllLines(StoreFile, dict.Select(kv => kv.Key + "=" + Convert.ToBase64String(Encoding.UTF8.GetBytes(kv.Value))));
        }

        public static Task<string> GetAsync(string key)
        {
            lock (objLock)
            {
                string value;
                return Task.FromResult(trRead().TryGetValue(key, out value) ? value : null);
            }
        }

        public static Task SetAsync(string key, string value)
        {
            lock (objLock)
            {
                Dictionary<string, string> dict = trRead();
                dict[key] = value;
                trWrite(dict);
            }
            return Task.CompletedTask;
        }

        public static bool Remove(string key)
        {
            lock (objLock)
            {
                Dictionary<string, string> dict = trRead();
                bool isRemoved = dict.Remove(key);
                trWrite(dict);
                return isRemoved;
            }
        }
    }
}
