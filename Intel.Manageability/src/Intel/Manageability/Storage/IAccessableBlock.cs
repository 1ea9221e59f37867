namespace Intel.Manageability.Storage
{   
    // This interface assumes that there are block permissions.
    public interface IAccessableBlock
    {
        string Name { get; }                                 // The name of the storage entity
        ulong Size { get; }                                  // The size of the block in bytes
        bool Hidden { get; }                                 // True if this block's existence is considered privileged 
        uint WriteEraseLimit { get; }                        // The max number of lifecycles allowed for this block
        IBlockPermissions[] PermissionGroups { get; }
        IApplicationInfo Owner { get; }

        byte[] ReadFromBlock(uint offset, uint count, out int bytesRead);
        uint WriteToBlock(uint offset, uint count, byte[] data);
        void Lock();
        void Unlock();
    }
}
