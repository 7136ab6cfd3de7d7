/*
 * Registers a portable base unit and links its receivers to the blueprint's child entries. It
 * overrides the child-registration step of RegisterDeviceTask. That step sets the blueprint's
 * children on the engine as receivers of the registered handle, reads the device back, and copies
 * each receiver's handle into the child blueprint at the same index. If either engine step fails,
 * it returns an undefined-error result.
 */
using log4net;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.Models.Constants;
using Sony.WirelessStudio.Models.Utilities;
using GalsaVo;
using System.Reflection;


namespace Sony.WirelessStudio.Models.Tasks
{
    internal class RegisterPortableBaseUnitTask : RegisterDeviceTask
    {
        private static readonly ILog Log = LogUtility.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);


        /// <summary>A constructor</summary>
        /// <param name="deviceBlueprint">A device blueprint</param>
        public RegisterPortableBaseUnitTask(IDeviceBlueprint deviceBlueprint) : this(deviceBlueprint, ServiceLocator.GetInstance<IEngine>(), ServiceLocator.GetInstance<IDeviceRegistrar>())
        {
        }

        /// <summary>A constructor</summary>
        /// <param name="deviceBlueprint">A device blueprint</param>
        /// <param name="engine">An engine</param>
        /// <param name="deviceRegistrar">A device registrar</param>
        public RegisterPortableBaseUnitTask(IDeviceBlueprint deviceBlueprint, IEngine engine, IDeviceRegistrar deviceRegistrar) : base (deviceBlueprint, engine, deviceRegistrar)
        {
        }


        protected override ITaskResult RegisterChildDevicesIfNecessary()
        {
            // This runs before GetDevice, so the receivers read back below come from the children
            // just set.
            if (!Engine.SetReceiverToPB(this.RegisteredCoreDeviceHandle, this.DeviceBlueprint.Children))
            {
                Log.Error("Engine.SetReceiverToPB");
                return TaskResultUtility.CreateWithUndefinedError();
            }
            var portableBaseUnitDevice = Engine.GetDevice(this.RegisteredCoreDeviceHandle) as WseDevicePB;
            if (portableBaseUnitDevice == null)
            {
                Log.Debug("Engine.GetDevice() as WseDevicePB");
                return TaskResultUtility.CreateWithUndefinedError();
            }

            for (var i = 0; i < portableBaseUnitDevice.ReceiverCount; i++)
            {
                // This is a direct cast, so a receiver of another type throws, while a null one
                // passes through to the check below.
                var receiver = (WseDeviceDWR)portableBaseUnitDevice.GetAtReceiver(i);
                var receiverBlueprint = DeviceBlueprint.ChildAt(i);
                // Receiver i is paired with child i, and a null receiver leaves that child's
                // handle unchanged.
                if (receiver != null)
                {
                    receiverBlueprint.CoreDeviceHandle = receiver.Handle;
                }
            }

            // This is reached once every receiver has been visited.
            return TaskResultConstants.Complete;
        }

    }
}
