/*
 * Immutable fan reading that pairs a name, such as "1" or "2", with its speed.
 */
namespace DeviceProxy.Device.Models
{
    public class Fan
    {
        public Fan(string name, int speed)
        {
            Name = name;
            Speed = speed;
        }

        public string Name { get; }
        public int Speed { get; }
    }
}
