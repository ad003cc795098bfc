// Stands in for Plugin.Permissions: a request asks the phone through the foreground activity and is answered when the
// activity hands the results in (MainActivity.OnRequestPermissionsResult).
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.Host;
using Plugin.Permissions.Abstractions;

namespace Plugin.Permissions.Abstractions
{
    public enum Permission
    {
        Storage
    }

    public enum PermissionStatus
    {
        Denied,
        Granted
    }
}

namespace Plugin.Permissions
{
    public static class CrossPermissions
    {
        public static PermissionsImplementation Current
        {
            get { return PermissionsImplementation.Current; }
        }
    }

    public class PermissionsImplementation
    {
        const int RequestCode = 25;
        TaskCompletionSource<Dictionary<Permission, PermissionStatus>> pending;
        Permission[] asked;

        public static PermissionsImplementation Current { get; } = new PermissionsImplementation();

        public Task<Dictionary<Permission, PermissionStatus>> RequestPermissionsAsync(params Permission[] permissions)
        {
            asked = permissions;
            pending = new TaskCompletionSource<Dictionary<Permission, PermissionStatus>>(TaskCreationOptions.RunContinuationsAsynchronously);
            global::Android.Support.V4.App.ActivityCompat.RequestPermissions(Shell.CurrentActivity, permissions.SelectMany(ManifestNames).ToArray(), RequestCode);
            return pending.Task;
        }

        public void OnRequestPermissionsResult(int requestCode, string[] permissions, global::Android.Content.PM.Permission[] grantResults)
        {
            if (requestCode != RequestCode || pending == null)
            {
                return;
            }
            var granted = permissions.Where((name, index) => grantResults[index] == global::Android.Content.PM.Permission.Granted).ToList();
            pending.TrySetResult(asked.ToDictionary(p => p, p => ManifestNames(p).All(granted.Contains) ? PermissionStatus.Granted : PermissionStatus.Denied));
        }

        /// <summary>
        /// The permission argument is ignored and the two storage names are always returned, unlike
        /// Plugin.Permissions, which looks up the manifest names of the permission given.
        /// </summary>
        static string[] ManifestNames(Permission permission)
        {
            return new[] { global::Android.Manifest.Permission.ReadExternalStorage, global::Android.Manifest.Permission.WriteExternalStorage };
        }
    }
}
