/*
 * Maps one text line from the device to a typed response by its first two characters; unknown
 * prefixes are logged and returned as UnknownResponse instead of failing.
 */
using System;
using System.Reactive.Linq;
using DeviceProxy.Device.Abstract;
using DeviceProxy.Device.Models;
using DeviceProxy.Device.Models.Responses;
using Microsoft.Extensions.Logging;

namespace DeviceProxy.Device.Concrete
{
    public class ResponseMessageFactory : IResponseMessageFactory
    {
        private readonly ILogger<ResponseMessageFactory> _logger;

        public ResponseMessageFactory(ILogger<ResponseMessageFactory> logger)
        {
            _logger = logger;
        }

        public IResponse Build(string message)
        {
            try
            {
                // For example, v=1.2 splits into v= and 1.2; a parse failure in any response type
                // is rethrown as ResponseFactoryException carrying the original message.
                var (messageType, content) = Unpack(message);

                return messageType switch
                {
                    "a" => new PingResponse(message),
                    "v=" => VersionResponse.Parse(content),
                    "i:" => InfoResponse.Parse(content),
                    "!=" => CommandResponse.Parse(content),
                    "!:" => CommandResponse.Parse(content),
                    "b=" => RebootResponse.Parse(content),
                    "l1" => new LcdCommandResponse(1, content),
                    "l2" => new LcdCommandResponse(2, content),
                    _ => Log(message)
                };
            }
            catch (Exception e)
            {
                throw new ResponseFactoryException(message, "Error while desalinizing response.", e);
            }
        }

        private static (string, string) Unpack(string message)
        {
            // Messages shorter than three characters are kept whole with empty content, so a bare
            // a matches the ping case, while a two-character v= becomes type v= with no content.
            return message.Length >= 3 ? (message[..2], message[2..]) : (message, string.Empty);
        }

        private UnknownResponse Log(string message)
        {
            _logger.LogWarning("Device returned a message witch is unknown: {0}", message);
            return new UnknownResponse(message);
        }
    }
}
