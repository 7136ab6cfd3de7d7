/*
 * Supplies an equality test for two property values of type TValue.
 */
namespace Sony.WirelessStudio.Models.DeviceProperties
{
    interface IDevicePropertyValueTrait<TValue>
    {
        bool Equals(TValue v1, TValue v2);
    }
}
