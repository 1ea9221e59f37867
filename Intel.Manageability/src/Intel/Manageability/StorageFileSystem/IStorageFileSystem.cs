/*
 * Declares a name-addressed store of StorageFile objects that can create or update, append, fetch,
 * list and delete files.
 */
using System.Collections.Generic;

namespace Intel.Manageability.StorageFileSystem
{
    public interface IStorageFileSystem
    {
        void CreateOrUpdateFile(StorageFile file);

        void AppendFile(StorageFile file);

        void DeleteFile(string fileName);

        StorageFile GetFile(string fileName);

        List<StorageFile> GetAllFiles();

        void DeleteAllFiles();
    }
}
