// Stand-in for the Plugin.Permissions package: the user's answer, which the host and the tests set.
// Granted unless set to refuse.
using System.Threading.Tasks;
using Plugin.Permissions.Abstractions;

namespace Plugin.Permissions.Abstractions
{
    public enum Permission
    {
        Location
    }

    public enum PermissionStatus
    {
        Granted,
        Denied
    }
}

namespace Plugin.Permissions
{
    public class CrossPermissions
    {
        public static CrossPermissions Current { get; } = new CrossPermissions();

        public PermissionStatus Answer { get; set; } = PermissionStatus.Granted;

        public Task<PermissionStatus> CheckPermissionStatusAsync(Permission permission) => Task.FromResult(Answer);

        public Task<PermissionStatus> RequestPermissionAsync(Permission permission) => Task.FromResult(Answer);
    }
}
