/*
 * Loads and saves a whole payload as a single string.
 */
using System;
using System.ServiceModel.Configuration;

namespace EvleviaServiceCore
{
    public interface IFileHandler
    {
        String Load();
        void Save(string data);
    }

}
