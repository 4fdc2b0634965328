/*
 * Exposes a POST endpoint at api/Mainboard/sendRawCommand that passes the Command string from the
 * JSON body to the injected device manager and answers 200 with no body.
 */
using DeviceProxy.Device.Abstract;
using DeviceProxy.ViewModels;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;

namespace DeviceProxy.Controllers
{
    [ApiController]
    [Route("api/[controller]")]
    public class MainboardController : ControllerBase
    {
        private readonly IDeviceManager _deviceManager;

        public MainboardController(IDeviceManager deviceManager)
        {
            _deviceManager = deviceManager;
        }

        [HttpPost]
        [Route("sendRawCommand")]
        public IActionResult SendRawCommand([FromBody] RawCommandViewModel model)
        {
            // The call is synchronous, so if the manager throws (the HTTP-based one does for raw
            // commands), Ok is never reached.
            _deviceManager.SendRawCommand(model.Command);    
            return Ok();
        }
    }
}
