/*
 * Lists another application's blocks as IAccessableBlock, without IBlock's admin setters.
 */
namespace Intel.Manageability.Storage
{
    public interface IVendorApplication : IApplicationInfo
    {
        IAccessableBlock[] GetBlocks();
    }
}
