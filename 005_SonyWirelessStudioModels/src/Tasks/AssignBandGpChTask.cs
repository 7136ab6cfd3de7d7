namespace Sony.WirelessStudio.Models.Tasks
{
	using Toolkit.Extensions;
    using ModelInterfaces;
    using Tasks.Utilities;
    using Models.Utilities;

    /// <summary>
    /// Represents <see cref="ITask"/> to assign bandmode, group and channel.
    /// </summary>
    internal class AssignBandGpChTask : ChangeReceiverChannelPropertyTaskBase<ITaskResult>
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="AssignBandGpChTask"/> class.
        /// </summary>
        /// <param name="receiver">The <see cref="IReceiver"/> instance.</param>
        /// <param name="receiverChannel">The <see cref="IReceiverChannel"/> which channel bandmode, groupindex and channel index of this assignment instance will be changed.</param>
        /// <param name="receiverCommand">The <see cref="IReceiverCommand"/> instance.</param>
        /// <param name="receiverStatus">The <see cref="IReceiverStatus"/> instance.</param>
        /// <param name="receiverChannelStatus">The <see cref="IReceiverChannelStatus"/> instance.</param>
        /// <param name="bandCode">The band code to be assigned.</param>
        /// <param name="bandBlockCode">The band block code to be assigned.</param>
        /// <param name="groupIndex">The group index to be assigned.</param>
        /// <param name="channelIndex">The channel index to be assigned.</param>
        /// <param name="online">True if a device is online, otherwise false.</param>
        /// <param name="shouldSendDataToTX">True if GroupChannel setting should send data to TX, otherwise false.</param>
        public AssignBandGpChTask(IReceiver receiver, IReceiverChannel receiverChannel, IReceiverCommand receiverCommand, IReceiverStatus receiverStatus, IReceiverChannelStatus receiverChannelStatus, BandCode bandCode, BandBlockCode bandBlockCode, byte groupIndex, int channelIndex, bool online, bool shouldSendDataToTX) : base(receiverCommand, receiverStatus, receiverChannelStatus, online)
        {
            this.Receiver = receiver;
            this.ReceiverChannel = receiverChannel;
            this.BandCode = bandCode;
            this.BandBlockCode = bandBlockCode;
            this.GroupIndex = groupIndex;
            // The cast does not check the range, so a negative value or one above 65535 wraps
            // around instead of failing.
            this.ChannelIndex = (ushort)channelIndex;
            this.ShouldSendDataToTX = shouldSendDataToTX;
        }

        #endregion

        #region Properties

        private IReceiver Receiver { get; }

        private IReceiverChannel ReceiverChannel { get; }

        private bool ShouldSendDataToTX { get; }

        private BandCode BandCode { get; }

        private BandBlockCode BandBlockCode { get; }

        private byte GroupIndex { get; }

        private ushort ChannelIndex { get; }

        #endregion

        #region Methods

        /// <summary>
        /// Processes the task.
        /// </summary>
        /// <param name="async">True if this method will be called asynchronously. This parameter is not used on this class.</param>
        /// <returns>The <see cref="ITaskResult"/>.</returns>
        protected override ITaskResult Process(bool async)
        {
            // Steps run in a fixed order: band block, utility band, receiver band, then group and
            // channel. Each step runs only if the one before it did not return a non-success
            // result, so the first failure is returned and the later steps are skipped.
            var taskResult = this.ProcessBandBlock();
            // Records whether any step produced a result. A null result means the property was
            // reported as having no function, so nothing was sent for it.
            var bBandEvented = taskResult != null;
            if (!isResultError(taskResult))
            {
                taskResult = this.ProcessUtilityBand() ?? taskResult;
                bBandEvented |= taskResult != null;
            }

            if (!isResultError(taskResult))
            {
                taskResult = this.ProcessReceiverBand() ?? taskResult;
                bBandEvented |= taskResult != null;
            }

            if (!isResultError(taskResult))
            {
                taskResult = this.ProcessGroupAndChannel() ?? taskResult;
                bBandEvented |= taskResult != null;
            }

            // No step produced a result, so the caller gets Ignored instead of a null result.
            if (!bBandEvented)
            {
                taskResult = TaskResultUtility.Create(TaskResultCode.Ignored);
            }

            return taskResult;
        }

        /// <summary>
        /// A null result counts as no error, so a skipped step lets the next step run.
        /// </summary>
        private static bool isResultError(ITaskResult result)
        {
            return ((result != null) && (result.ResultCode != TaskResultCode.Complete));
        }

        private ITaskResult ProcessBandBlock()
        {
            ITaskResult result = null;
            var bandBlockProp = this.Receiver.GetProperty(RXPropertyIDs.BandBlock);
            if (!bandBlockProp.IsNoFunction)
            {
                // The cast assumes that a property which is not marked as having no function
                // supports async editing of a BandBlockCode. If it does not, the "as" gives null
                // and this call throws.
                var task = (bandBlockProp as IDevicePropertyAsyncEditor<BandBlockCode>).ChangeValue(this.BandBlockCode, null);
                // Blocks the worker until the device change finishes, so each step sees the state
                // left by the one before it.
                result = task.WaitUntilDone().Result;
            }

            return result;
        }

        private ITaskResult ProcessUtilityBand()
        {
            ITaskResult result = null;
            var utilityBandProp = this.Receiver.GetProperty(RXPropertyIDs.UtilityBand);
            if (!utilityBandProp.IsNoFunction)
            {
                var task = (utilityBandProp as IDevicePropertyAsyncEditor<BandCode>).ChangeValue(this.BandCode, null);
                result = task.WaitUntilDone().Result;
            }

            return result;
        }

        private ITaskResult ProcessReceiverBand()
        {
            ITaskResult result = null;
            var receiverBandProp = this.ReceiverChannel.GetProperty(RXPropertyIDs.ReceiverBand) as IDeviceProperty<BandCode>;
            // The band already matches and the property is disabled, so no change is sent. A
            // success result is returned so that group and channel still get applied, and it also
            // counts as a result, so the task does not report Ignored.
            if ((receiverBandProp.Value == this.BandCode) && (!receiverBandProp.IsEnabled))
            {
                // Return task result with success code to move next process.
                return new TaskResult { Code = TaskResultCode.Complete };
            }
            else if (!receiverBandProp.IsNoFunction)
            {
                var task = (receiverBandProp as IDevicePropertyAsyncEditor<BandCode>).ChangeValue(this.BandCode, null);
                result = task.WaitUntilDone().Result;
            }

            return result;
        }

        private ITaskResult ProcessGroupAndChannel()
        {
            ITaskResult result = null;
            var groupAndChannelProp = this.ReceiverChannel.GetProperty(RXPropertyIDs.GroupAndChannel);
            if (!groupAndChannelProp.IsNoFunction)
            {
                var groupAndChannel = groupAndChannelProp as IGroupAndChannelProperty;
                // The band code goes along with group and channel, because the meaning of the
                // group and channel indexes depends on the band.
                var task = groupAndChannel.ChangeData(this.BandCode, this.GroupIndex, this.ChannelIndex, this.ShouldSendDataToTX);
                result = task.WaitUntilDone().Result;
            }

            return result;
        }

        #endregion
    }
}
