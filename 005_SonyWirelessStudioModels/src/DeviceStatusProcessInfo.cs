/*
 * Pairs a fixed process type with a value that callers may set and change later.
 */
namespace Sony.WirelessStudio.Models
{
    public class DeviceStatusProcessInfo
    {
        public DeviceStatusProcessInfo(DeviceStatusProcessType type)
        {
            Type = type;
        }

        public DeviceStatusProcessType Type { get; }

        public object Value { get; set; }
    }
}
