namespace Intel.Manageability.Storage
{
    /// <summary>
    /// A named permission group on a block. Every member gets the group's single ReadOnly or
    /// ReadWrite level.
    /// </summary>
    public interface IBlockPermissions
    {
        // Summary:
        //     Gets or sets the permission.
        //
        // Returns:
        //     The permission.
        PermissionEnum Permission { get; set; }
        //
        // Summary:
        //     Gets or sets the name.
        //
        // Returns:
        //     The name.
        string Name { get; set; }
        //
        // Summary:
        //     Gets the group members.
        //
        // Returns:
        //     Array of PermissionGroupMember.
        PermissionGroupMember[] GroupMembers { get; }
        //
        // Summary:
        //     Gets the member count.
        //
        // Returns:
        //     An integer.
        int MemberCount { get; }
        //
        // Summary:
        //     Adds a member.
        //
        // Parameters:
        //   newMember:
        //     The member to add.
        void AddMember(PermissionGroupMember newMember);
        //
        // Summary:
        //     Removes a member.
        //
        // Parameters:
        //   oldMember:
        //     The member to remove.
        void RemoveMember(PermissionGroupMember oldMember);
    }
    /// <summary>
    /// A block as seen by an administrator. Renaming, hiding and permission-group changes are only
    /// for admins.
    /// </summary>
    public interface IBlock : IAccessableBlock
    {
        // Summary:
        //     Sets the block name.
        //
        // Remarks:
        //     This method can only be called by an administrator.
        void SetName(string newName);
        //
        // Summary:
        //     Sets whether this block is hidden.
        //
        // Remarks:
        //     This method can only be called by an administrator.
        void SetHidden(bool newValue);
        //
        // Summary:
        //     Creates a permission group.
        //
        // Parameters:
        //   name:
        //     Name of the permission group.
        //
        //   perm:
        //     The permission level.
        //
        // Returns:
        //     IBlockPermissions.
        IBlockPermissions CreatePermissionGroup(string name, PermissionEnum perm);
        //
        // Summary:
        //     Removes a permission group.
        //
        // Parameters:
        //   groupToRemove:
        //     The name of the group to remove.
        void RemovePermissionGroup(IBlockPermissions groupToRemove);
    }
}
