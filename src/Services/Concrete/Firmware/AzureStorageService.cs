/*
 * Downloads named firmware blobs from the configured container into local files and lists the
 * names of the blobs it holds.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Azure.Storage.Blobs;
using DeviceProxy.Services.Abstraction;
using Microsoft.Extensions.Configuration;

namespace DeviceProxy.Services.Concrete.Firmware
{
    /// <summary>
    /// Remote firmware store backed by one blob container reached through the container URL
    /// configured under "firmwareStorageUrl".
    /// </summary>
    public class AzureStorageService : IRemoteStorageService
    {
        private readonly BlobContainerClient _blobContainer;

        public AzureStorageService(IConfiguration configuration)
        {
            // The URL must be present in configuration, since new Uri throws on a null or
            // malformed string and the service then cannot be built.
            _blobContainer = new BlobContainerClient(new Uri(configuration["firmwareStorageUrl"]));
        }

        public void Save(string fileName, string pathToSave)
        {
            // The target folder is created first so that DownloadTo has a directory to write the
            // file into.
            if (!Directory.Exists(Path.GetDirectoryName(pathToSave)))
            {
                Directory.CreateDirectory(Path.GetDirectoryName(pathToSave));
            }

            _blobContainer.GetBlobClient(fileName).DownloadTo(pathToSave);
        }

        public IEnumerable<string> GetFilesList() =>
            _blobContainer.GetBlobs()
                .Where(b => !b.Deleted)
                .Select(b => b.Name);
    }
}
