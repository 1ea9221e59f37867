/*
 * An empty class, taken and returned by the storage file system manager's operations.
 */
namespace Intel.Manageability.StorageFileSystem
{
    public class StorageFile
    {
    }
}
