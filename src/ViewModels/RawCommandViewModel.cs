/*
 * Carries a single raw command string, with no other members.
 */
namespace DeviceProxy.ViewModels
{
    public class RawCommandViewModel
    {
        public string Command { get; set; }
    }
}
