/*
 * Abstracts a device property's value store: it reads the current or the invalid value, and writes
 * through three calls that each return CommonResult.
 */
namespace Sony.WirelessStudio.Models.DeviceProperties
{
    using Sony.WirelessStudio.Fundamental;

    interface IDevicePropertyValueSource<TValue>
    {
        TValue GetValue();
        TValue GetInvalidValue();
        CommonResult SetValue(TValue value);
        CommonResult SetLocalValue(TValue value);
        CommonResult SendValueToRemove(TValue value);
    }
}
