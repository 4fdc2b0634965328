/*
 * Contract for a string key-value setting store with read and upsert operations.
 */
namespace DeviceProxy.Services.Abstraction
{
    public interface ISettingService
    {
        string Get(string key);

        void AddOrUpdate(string key, string value);
    }
}
