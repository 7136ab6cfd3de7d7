/*
 * Plugs dummy scan and pairing tasks into PairingOperationBase through its two factory overrides,
 * passing the four receiver dependencies to the base unchanged.
 */
using Sony.WirelessStudio.Fundamental;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.Models.Constants;
using Sony.WirelessStudio.Models.Tasks;

namespace Sony.WirelessStudio.Models.DeviceOperations
{
    internal class DummyPairingOperation : PairingOperationBase
    {
        public DummyPairingOperation(
            IConfiguration configuration,
            IReceiverStatus receiverStatus,
            IReceiverCommand receiverCommand,
            IReceiverChannelStatus receiverChannelStatus)
            : base(configuration, receiverStatus, receiverCommand, receiverChannelStatus)
        {
        }

        protected override IPairingListScanTaskInternal CreatePairingListScanTask()
        {
            return new DummyPairingListScanTask();
        }

        /// <summary>
        /// The list index and transmitter name go straight to the dummy task, which, unlike the
        /// real PairingTask, gets no receiver command or channel status.
        /// </summary>
        protected override IPairingTaskInternal CreatePairingTask(int pairingListIndex, string transmitterName)
        {
            return new DummyPairingTask(pairingListIndex, transmitterName);
        }
    }
}
