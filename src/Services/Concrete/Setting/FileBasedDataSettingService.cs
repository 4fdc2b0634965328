/*
 * Behaves exactly like FileBasedSettingService: it only passes its arguments on, and its logger is
 * typed to the base class.
 */
using System.Collections.Generic;
using System.Text.Json;
using Microsoft.Extensions.Logging;

namespace DeviceProxy.Services.Concrete.Setting
{
    public class FileBasedDataSettingService : FileBasedSettingService
    {
        public FileBasedDataSettingService(string settingFilePath, IDictionary<string, string> defaultSettings, ILogger<FileBasedSettingService> logger) : base(settingFilePath, defaultSettings, logger)
        {
        }
    }
}
