namespace DeviceProxy.Device.Models.Responses
{
    /// <summary>
    /// Marks a typed message from the board.
    /// </summary>
    public interface IResponse
    {
    }
}
