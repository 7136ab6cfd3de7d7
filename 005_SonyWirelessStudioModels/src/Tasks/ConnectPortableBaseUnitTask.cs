/*
 * Connects a portable base unit through the shared connect-device task. Its status is refreshed
 * only from a WseDevicePB core device, and it opts out of the base class's running-connect flag.
 */
using log4net;
using Sony.WirelessStudio.Models.Utilities;
using Sony.WirelessStudio.ModelInterfaces;
using GalsaVo;
using System.Reflection;
namespace Sony.WirelessStudio.Models.Tasks
{
    class ConnectPortableBaseUnitTask : ConnectDeviceTask
    {
        static readonly ILog Log = LogUtility.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);



        public ConnectPortableBaseUnitTask(uint coreDeviceHandle, IDeviceStatus deviceStatus, ConnectDeviceOption? option)
            : base(coreDeviceHandle, deviceStatus, option)
        {
        }

        protected override void UpdateDeviceStatus(WseDevice coreDevice)
        {
            var pb = coreDevice as WseDevicePB;
            if (pb != null)
            {
                (DeviceStatus as IPortableBaseUnitStatus).Update(pb);
            }
        }

        /// <summary>
        /// Always false for this device type, so whatever the base class gates on this property is
        /// switched off.
        /// </summary>
        protected override bool ShouldSetRunningConnectTaskFlag
        {
            get
            {
                return false;
            }
        }
    }
}
