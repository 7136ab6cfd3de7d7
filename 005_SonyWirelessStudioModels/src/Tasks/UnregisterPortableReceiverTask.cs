/*
 * Unregisters a receiver mounted on a portable base unit by removing its channel slot in the
 * engine, as the core step of the general unregister task. The slot is looked up on the base unit
 * when the task runs, not at construction. The task also tells the base that auto-connect cannot
 * be aborted. It reports the target as connecting automatically while the auto connector is
 * connecting the receiver's parent device.
 */
using System;
using System.Collections.Generic;
using log4net;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.Models.Constants;
using Sony.WirelessStudio.Models.Internal;
using Sony.WirelessStudio.Models.Utilities;
using IPortableBaseUnit = Sony.WirelessStudio.ModelInterfaces.IPortableBaseUnit;
using IReceiver = Sony.WirelessStudio.ModelInterfaces.IReceiver;

namespace Sony.WirelessStudio.Models.Tasks
{
    internal class UnregisterPortableReceiverTask : UnregisterDeviceTask
    {
        private static readonly log4net.ILog Log = LogUtility.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        #region Constructors
        public UnregisterPortableReceiverTask(IPortableBaseUnit portableBaseUnit, IReceiver receiver)
            : base(receiver)
        {
            this.PortableBaseUnit = portableBaseUnit;
        }
        #endregion

        #region Properties
        private IPortableBaseUnit PortableBaseUnit { get; }
        #endregion

        #region Methods
        protected override ITaskResult UnregisterCoreDevice()
        {
            var receiver = this.Device as IReceiver;

            var channelIndex = this.PortableBaseUnit.ChannelIndexOf(receiver);
            // -1 means the receiver is not found on this base unit; this is reported as an
            // undefined error without calling the engine.
            if (channelIndex == -1)
            {
                Log.Debug("Channel index not found");
                return TaskResultUtility.CreateWithUndefinedError();
            }

            // The removal is addressed by the base unit's handle and the slot index, not by a
            // handle of the receiver itself.
            if (!Engine.pb_RemoveReceiverAt(this.PortableBaseUnit.CoreDeviceHandle, channelIndex))
            {
                return TaskResultUtility.CreateWithUndefinedError();
            }

            return TaskResultConstants.Complete;
        }

        /// <summary>
        /// Lists the receivers on the unit other than the one at excludedIndex, recording each
        /// one's slot index, IP address as text and model; empty slots are skipped. For a
        /// four-channel unit with receivers in slots 0, 1 and 3 and excludedIndex 1, the result
        /// holds entries for slots 0 and 3.
        /// </summary>
        private IEnumerable<MountedReceiverInfo> MakeMountedReceiverInfos(IPortableBaseUnit portableBaseUnit, int excludedIndex)
        {
            if (portableBaseUnit == null)
            {
                throw new ArgumentNullException(nameof(portableBaseUnit));
            }

            var result = new List<MountedReceiverInfo>();

            var numberOfChannels = portableBaseUnit.NumberOfChannels;
            for (int i = 0; i < numberOfChannels; i++)
            {
                if (i == excludedIndex)
                {
                    continue;
                }

                var receiver = portableBaseUnit.ReceiverAt(i);
                if (receiver == null)
                {
                    continue;
                }

                result.Add(
                  new MountedReceiverInfo
                  {
                      Index = i
                    , IPAddress = receiver.IPAddress.ToString()
                    , DeviceModel = receiver.Model
                  });
            }

            return result;
        }

        protected override bool CanAbortAutoConnect()
        {
            return false;
        }

        protected override bool TargetDeviceIsConnectingAutomatically()
        {
            var parentDevice = this.Device.ParentDevice;
            // Compares with the receiver's parent device rather than the receiver itself, so the
            // check is true while the automatic connector is busy with that parent.
            return this.AutoDeviceConnector.ConnectingDevice == parentDevice;
        }
        #endregion
    }
}
