/*
 * Supplies a shared default equality trait that compares values with object.Equals, so two nulls
 * count as equal.
 */
using Sony.WirelessStudio.ModelInterfaces;

namespace Sony.WirelessStudio.Models.DeviceProperties
{
    internal class DevicePropertyValueTrait<TValue> : IDevicePropertyValueTrait<TValue>
    {
        internal static readonly DevicePropertyValueTrait<TValue> Default = new DevicePropertyValueTrait<TValue>();

        public bool Equals(TValue v1, TValue v2)
        {
            return object.Equals(v1, v2);
        }
    }
}
