/*
 * Remote store with no content: it lists no file names, and Save writes nothing, not even the
 * target folder.
 */
using System.Collections.Generic;
using System.Linq;
using DeviceProxy.Services.Abstraction;

namespace DeviceProxy.Services.Concrete.Firmware
{
    public class DummyRemoteStorageService : IRemoteStorageService
    {
        public void Save(string fileName, string pathToSave) { }

        public IEnumerable<string> GetFilesList() => Enumerable.Empty<string>();
    }
}
