using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Azure.Storage.Blobs;
using DeviceProxy.Services.Abstraction;

namespace DeviceProxy.Services.Concrete.Firmware
{
    /// <summary>
    /// Remote firmware store backed by one blob container reached through a fixed container URL.
    /// </summary>
    public class AzureStorageService : IRemoteStorageService
    {
        private static readonly string _containerUrl =
            @"https://firmware-storage.example/firmware?sv=2020-04-08&sr=c&sp=rl&sig=SAS_SIGNATURE_PLACEHOLDER";

        private readonly BlobContainerClient _blobContainer;

        public AzureStorageService()
        {
            _blobContainer = new BlobContainerClient(new Uri(_containerUrl));
        }

        public void Save(string fileName, string pathToSave)
        {
            // The target folder is created first so the download has somewhere to write.
            if (!Directory.Exists(Path.GetDirectoryName(pathToSave)))
            {
                Directory.CreateDirectory(Path.GetDirectoryName(pathToSave));
            }

            _blobContainer.GetBlobClient(fileName).DownloadTo(pathToSave);
        }

        /// <summary>
        /// Blobs flagged as deleted are left out, so only live file names are returned.
        /// </summary>
        public IEnumerable<string> GetFilesList() =>
            _blobContainer.GetBlobs()
                .Where(b => !b.Deleted)
                .Select(b => b.Name);
    }
}
