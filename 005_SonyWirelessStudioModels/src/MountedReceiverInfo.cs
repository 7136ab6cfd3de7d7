/*
 * Plain data holder pairing an index and IP address string with a device model.
 */
namespace Sony.WirelessStudio.Models
{
    public class MountedReceiverInfo
    {
        public int Index { get; set; }
        public string IPAddress { get; set; }
        public DeviceModel DeviceModel { get; set; }
    }
}
