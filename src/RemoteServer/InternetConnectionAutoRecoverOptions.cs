namespace DeviceProxy.RemoteServer
{
    /// <summary>
    /// How long the remote server may stay unreachable before the modem is rebooted.
    /// </summary>
    public class InternetConnectionAutoRecoverOptions
    {
        public int DelayInSec { get; set; }
    }
}
