/*
 * Stores string settings as an indented JSON object in one file. It rereads the file on every Get
 * and rewrites it whole on every AddOrUpdate, and a lock serializes the two calls. When the file
 * cannot be loaded, the supplied defaults take its place.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using DeviceProxy.Services.Abstraction;
using Microsoft.Extensions.Logging;

namespace DeviceProxy.Services.Concrete.Setting
{
    public class FileBasedSettingService : ISettingService
    {
        private readonly string _settingFilePath;
        private readonly IDictionary<string, string> _defaultSettings;
        private readonly ILogger<FileBasedSettingService> _logger;
        /// <summary>
        /// The lock guards this instance only, not a second instance or another process using the
        /// same file.
        /// </summary>
        private readonly object _locker = new object();

        public FileBasedSettingService(string settingFilePath, IDictionary<string, string> defaultSettings, ILogger<FileBasedSettingService> logger)
        {
            _settingFilePath = settingFilePath;
            _defaultSettings = defaultSettings;
            _logger = logger;
        }

        public string Get(string key)
        {
            lock (_locker)
            {
                var settings = LoadSetting();
                // A key missing from the loaded settings makes the indexer throw
                // KeyNotFoundException.
                return settings[key];
            }
        }

        public void AddOrUpdate(string key, string value)
        {
            lock (_locker)
            {
                var settings = LoadSetting(false);
                // When loading fell back to the defaults, this writes into the defaults dictionary
                // itself, so the change shows up in later fallbacks and the whole default set is
                // saved to the file.
                settings[key] = value;
                SaveSetting(settings);
            }
        }

        private void SaveSetting(IDictionary<string, string> settings)
        {
            File.WriteAllText(_settingFilePath, JsonSerializer.Serialize(settings, new JsonSerializerOptions{WriteIndented = true}));
        }

        private IDictionary<string, string> LoadSetting(bool fallBackWhenUnreadable = true)
        {
            try
            {
                // A missing or invalid file falls back to the defaults, and so does an unreadable one
                // unless fallBackWhenUnreadable is false, as AddOrUpdate would write the defaults
                // over the stored settings.
                return JsonSerializer.Deserialize<IDictionary<string, string>>(File.ReadAllText(_settingFilePath), (JsonSerializerOptions)null);
            }
            catch (Exception e) when (fallBackWhenUnreadable || !(e is IOException) || !File.Exists(_settingFilePath))
            {
                // FileNotFoundException is also an IOException, but the File.Exists test in the
                // filter still lets it fall back when fallBackWhenUnreadable is false.
                _logger.LogError(e, "Error while loading file falling back to default values");
                return _defaultSettings;
            }
        }
    }
}
