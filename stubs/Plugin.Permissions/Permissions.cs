// Stand-in for Plugin.Permissions on this machine, which has no phone: only the members that
// solleLix calls. The permission dialog answers Granted unless the device host has been told
// to refuse.
using System.Collections.Generic;
using System.Threading.Tasks;
using Plugin.Permissions.Abstractions;

namespace Plugin.Permissions.Abstractions
{
    public enum PermissionStatus
    {
        Denied,
        Disabled,
        Granted,
        Restricted,
        Unknown
    }
}

namespace Plugin.Permissions
{
    public class BasePermission
    {
    }

    public class PhonePermission : BasePermission
    {
    }

    public class CrossPermissions
    {
        readonly HashSet<string> setAsked = new HashSet<string>();

        public static CrossPermissions Current { get; } = new CrossPermissions();

        /// <summary>
        /// What the permission dialog answers when the app asks; the device host sets it.
        /// </summary>
        public static PermissionStatus DialogAnswer { get; set; } = PermissionStatus.Granted;

        /// <summary>
        /// Denied until the user grants it in the dialog; once the host refuses, it reads as revoked.
        /// </summary>
        public Task<PermissionStatus> CheckPermissionStatusAsync<T>() where T : BasePermission, new()
        {
            lock (setAsked)
            {
                bool isGranted = DialogAnswer == PermissionStatus.Granted && setAsked.Contains(typeof(T).Name);
                return Task.FromResult(isGranted ? PermissionStatus.Granted : PermissionStatus.Denied);
            }
        }

        public Task<PermissionStatus> RequestPermissionAsync<T>() where T : BasePermission, new()
        {
            lock (setAsked)
            {
                setAsked.Add(typeof(T).Name);
                return Task.FromResult(DialogAnswer);
            }
        }
    }
}
