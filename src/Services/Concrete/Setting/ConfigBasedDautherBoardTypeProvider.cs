/*
 * Reads the daughter board type from configuration each time it is asked.
 */
using System;
using DeviceProxy.Device.Models;
using Microsoft.Extensions.Configuration;

namespace DeviceProxy.Services.Concrete.Setting
{
    /// <summary>
    /// The daughter board type named under "daughterBoardType" in the configuration.
    /// </summary>
    public class ConfigBasedDautherBoardTypeProvider : IDautherBoardTypeProvider
    {
        private readonly IConfiguration _configuration;

        public ConfigBasedDautherBoardTypeProvider(IConfiguration configuration)
        {
            _configuration = configuration;
        }

        /// <summary>
        /// Enum.Parse matches case-sensitively and throws when the key is missing or names no
        /// DaughterBoardType member.
        /// </summary>
        public DaughterBoardType Get() => Enum.Parse<DaughterBoardType>(_configuration["daughterBoardType"]);
    }
}
