/*
 * Connects a battery charger through the shared connect-device task. This subclass supplies only
 * the status refresh step, which the base class calls with the core device.
 */
using log4net;
using Sony.WirelessStudio.Models.Utilities;
using Sony.WirelessStudio.ModelInterfaces;
using GalsaVo;
using System.Reflection;
namespace Sony.WirelessStudio.Models.Tasks
{
    class ConnectBatteryChargerTask : ConnectDeviceTask
    {
        static readonly ILog Log = LogUtility.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        public ConnectBatteryChargerTask(uint coreDeviceHandle, IDeviceStatus deviceStatus, ConnectDeviceOption? option)
            : base(coreDeviceHandle, deviceStatus, option)
        {
        }

        protected override void UpdateDeviceStatus(WseDevice coreDevice)
        {
            var bc = coreDevice as WseDeviceBC;
            // A core device of any other type leaves the charger status unchanged instead of
            // failing.
            if (bc != null)
            {
                (DeviceStatus as IBatteryChargerStatus).Update(bc);
            }
        }
    }
}
