/*
 * Requests a permission only when it is not already granted, then reports whether it ends up
 * granted; a refusal gives false, not an exception.
 */
using System.Threading.Tasks;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;

namespace FluMapTracker.Utilities
{
    public static class GeolocatorUtility
    {
        public static async Task<bool> CheckPermissions(Permission permission)
        {
            var status = await CrossPermissions.Current.CheckPermissionStatusAsync(permission);
            if (status != PermissionStatus.Granted)
            {
                status = await CrossPermissions.Current.RequestPermissionAsync(permission);
            }

            return status == PermissionStatus.Granted;
        }
    }
}
