/*
 * Connects a remote control unit through the shared connect-device task. Its status is refreshed
 * only from a WseDeviceRMU core device, and it changes how the wait for the device to come alive
 * is made.
 */
using log4net;
using Sony.WirelessStudio.Models.Utilities;
using Sony.WirelessStudio.ModelInterfaces;
using GalsaVo;
using System.Reflection;
namespace Sony.WirelessStudio.Models.Tasks
{
    class ConnectRemoteControlUnitTask : ConnectDeviceTask
    {
        static readonly ILog Log = LogUtility.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        public ConnectRemoteControlUnitTask(uint coreDeviceHandle, IDeviceStatus deviceStatus, ConnectDeviceOption? option)
            : base(coreDeviceHandle, deviceStatus, option)
        {
        }

        protected override void UpdateDeviceStatus(WseDevice coreDevice)
        {
            var rmu = coreDevice as WseDeviceRMU;
            if (rmu != null)
            {
                (DeviceStatus as IRemoteControlUnitStatus).Update(rmu);
            }
        }

		protected override bool WaitUntilDeviceComesAlive(IDeviceStatus deviceStatus)
		{
			// Delegates to the base overload with false as the second argument; the base class
			// decides what that flag changes.
			return WaitUntilDeviceComesAlive(deviceStatus, false);
		}
    }
}
