/*
 * Describes a permission group member whose constructor requires the member type and the
 * application to agree.
 */
using Intel.Manageability.Exceptions;

namespace Intel.Manageability.Storage
{
    /// <summary>
    /// Describes a member in a permission group
    /// </summary>
    public class PermissionGroupMember
    {
        public PermissionGroupMemberType MemberType { get; internal set; }

        public IApplicationInfo Application { get; internal set; }

        public PermissionGroupMember(PermissionGroupMemberType type,
            IApplicationInfo app)
        {
            MemberType = type;

            Application = app;

            // Only Application-type members may carry an application, and they must have one. A
            // non-Application type with a non-null app throws here, and an Application type with a
            // null app throws below.
            if (type != PermissionGroupMemberType.Application && app != null)
            {
                throw new ManageabilityIllegalInputException("PermissionGroupMemberType is " + type + " but application is non-null");
            }

            if (type == PermissionGroupMemberType.Application && app == null)
            {
                throw new ManageabilityIllegalInputException("PermissionGroupMemberType is " + type + " but application is null");
            }
        }
    }
}
