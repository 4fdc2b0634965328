/*
 * Contract for listing remote files and saving a named file to a local path.
 */
using System.Collections.Generic;

namespace DeviceProxy.Services.Abstraction
{
    public interface IRemoteStorageService
    {
        IEnumerable<string> GetFilesList();

        void Save(string fileName, string pathToSave);
    }
}
