namespace Sony.WirelessStudio.ViewModels.Activities
{
    using System;
    using Sony.WirelessStudio.ModelInterfaces;
    using Sony.WirelessStudio.ViewModels.Extensions;
    using Sony.WirelessStudio.ViewModels.Messaging;
    using Sony.WirelessStudio.ViewModels.Utilities;

    #region Namespace Directives

    using System.Windows;

    #endregion

    /// <summary>
    /// This class provides the manner of executing the active channel scan on Wireless Studio.
    /// </summary>
    /// <since>3.80</since>
    internal class ActiveChannelScanActivity : ChannelScanActivityBase
    {
        #region Public Static Methods

        /// <summary>
        /// Creates a new instance of the <see cref="ActiveChannelScanActivity" /> class.
        /// </summary>
        /// <param name="receiverChannel">The <see cref="IReceiverChannel" /> to create instance.</param>
        /// <param name="ownerWindow">The owner window of the window descendants from UIViewModelBase class.</param>
        /// <returns>A new instance of the <see cref="ActiveChannelScanActivity" />class.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="receiverChannel" /> is null.</exception>
        /// <exception cref="ArgumentException">Failed to create an active channel scan operation in <paramref name="receiverChannel" />.</exception>
        /// <exception cref="ArgumentException">Failed to get an band property in <paramref name="receiverChannel" />.</exception>
        /// <exception cref="ArgumentException">Failed to get an group and channel property in <paramref name="receiverChannel" />.</exception>
        /// <exception cref="ArgumentException">Failed to get an transmitter name property in <paramref name="receiverChannel" />.</exception>
        /// <since>3.10</since>
        public static ActiveChannelScanActivity CreateInstance(IReceiverChannel receiverChannel, Window ownerWindow)
        {
            if (receiverChannel == null)
            {
                throw new ArgumentNullException("receiverChannel");
            }

            // Each dependency is checked here and reported as ArgumentException on
            // receiverChannel, so a caller can tell which capability the channel is missing.
            IActiveChannelScanOperation operation = receiverChannel.ActiveChannelScanOperation;
            if (operation == null)
            {
                throw new ArgumentException("Failed to create an active channel scan operation", "receiverChannel");
            }

            var bandProperty = receiverChannel.GetProperty(RXPropertyIDs.Band) as IDeviceProperty<BandInfo>;
            if (bandProperty == null)
            {
                throw new ArgumentException("Failed to get an band property", "receiverChannel");
            }

            var gpchProperty = receiverChannel.GetProperty(RXPropertyIDs.GroupAndChannel) as IGroupAndChannelProperty;
            if (gpchProperty == null)
            {
                throw new ArgumentException("Failed to get an group and channel property", "receiverChannel");
            }

            var transmitterNameProperty = receiverChannel.GetProperty(TXPropertyIDs.TransmitterName) as ITransmitterNameProperty;
            if (transmitterNameProperty == null)
            {
                throw new ArgumentException("Failed to get an transmitter name property", "receiverChannel");
            }

            return new ActiveChannelScanActivity(operation, bandProperty, gpchProperty, transmitterNameProperty, ownerWindow);
        }

        #endregion

        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ActiveChannelScanActivity" /> class.
        /// </summary>
        /// <param name="activeChannelScanOperation">The operation of active channel scan to execute.</param>
        /// <param name="bandProperty">The target band property.</param>
        /// <param name="gpchProperty">The target group and channel property.</param>
        /// <param name="transmitterNameProperty">The target transmitter name property.</param>
        /// <param name="ownerWindow">The owner window of the window descendants from UIViewModelBase class.</param>
        /// <exception cref="ArgumentNullException"><paramref name="activeChannelScanOperation" /> is null.</exception>
        /// <exception cref="ArgumentNullException"><paramref name="bandProperty" /> is null.</exception>
        /// <exception cref="ArgumentNullException"><paramref name="gpchProperty" /> is null.</exception>
        /// <exception cref="ArgumentNullException"><paramref name="transmitterNameProperty" /> is null.</exception>
        /// <since>3.10</since>
        public ActiveChannelScanActivity(IActiveChannelScanOperation activeChannelScanOperation, IDeviceProperty<BandInfo> bandProperty, IGroupAndChannelProperty gpchProperty, ITransmitterNameProperty transmitterNameProperty, Window ownerWindow)
        {
            if (activeChannelScanOperation == null)
            {
                throw new ArgumentNullException("activeChannelScanOperation");
            }

            if (bandProperty == null)
            {
                throw new ArgumentNullException("bandProperty");
            }

            if (gpchProperty == null)
            {
                throw new ArgumentNullException("gpchProperty");
            }

            if (transmitterNameProperty == null)
            {
                throw new ArgumentNullException("transmitterNameProperty");
            }

            this.ActiveChannelScanOperation = activeChannelScanOperation;
            this.BandProperty = bandProperty;
            this.GroupAndChannelProperty = gpchProperty;
            this.TransmitterNameProperty = transmitterNameProperty;

            // The owner window is not checked for null and is passed as it is to every message
            // window.
            this.OwnerWindow = ownerWindow;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the target active channel scan operation.
        /// </summary>
        private IActiveChannelScanOperation ActiveChannelScanOperation { get; }

        /// <summary>
        /// Gets the target band property.
        /// </summary>
        private IDeviceProperty<BandInfo> BandProperty { get; }

        /// <summary>
        /// Gets the target group and channel property.
        /// </summary>
        private IGroupAndChannelProperty GroupAndChannelProperty { get; }

        /// <summary>
        /// Gets the target transmitter name property.
        /// </summary>
        private ITransmitterNameProperty TransmitterNameProperty { get; }

        /// <summary>
        /// Gets the title of this activity.
        /// </summary>
        protected override string Title
        {
            get
            {
                return "Active Channel";
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Executes active channel scan.
        /// </summary>
        public void Execute()
        {
            // The band, group and channel are captured once, before any scan runs, so Cancel
            // restores the setting from before the first scan even after several Continue rounds.
            var backupState = this.BandProperty.Value;
            var backupBand = backupState.Code;
            var backupGroup = this.GroupAndChannelProperty.Group.Value.Index;
            var backupChannel = this.GroupAndChannelProperty.Channel.Value.Index;

            // Each pass runs one scan; only the Continue action loops back, every other outcome
            // leaves the method.
            for (;;)
            {
                var task = this.ActiveChannelScanOperation.Execute();
                // A null task means the operation did not start a scan; the method returns without
                // showing any message.
                if (task == null)
                {
                    return;
                }

                // This opens the progress window for the task; the result is read only after this
                // call returns.
                OpenWaitingProgressWindow(task);

                var result = task.Result;
                // The task is cleaned up once its result has been taken, before any message window
                // is shown, so later steps must not use the task.
                CleanupUtility.Cleanup(task);

                // A scan canceled at the task level shows the same "Canceled" message as a scan
                // whose own result code is Cancelled.
                if (result.ResultCode == TaskResultCode.Aborted)
                {
                    new OpenSingleMessageWindowMessage()
                        .Do(x => x.Caption = this.Title)
                        .Do(x => x.MessageText = "Canceled")
                        .Do(x => x.OwnerWindow = this.OwnerWindow)
                        .Send();

                    return;
                }

                if (result.ResultCode != TaskResultCode.Complete)
                {
                    // Only connection errors are reported to the user; other failures return
                    // without any message.
                    if (ErrorUtility.ErrorsContainConnectionError(result.Errors))
                    {
                        new OpenMessageBoxMessage()
                            .Do(x => x.Caption = this.Title)
                            .Do(x => x.MessageText = "The communication error occurred.")
                            .Do(x => x.OwnerWindow = this.OwnerWindow)
                            .Do(x => x.Image = MessageBoxImage.Error)
                            .Send();
                    }

                    return;
                }

                // Handle result
                if (!(result.Detail is IActiveChannelScanResult activeChannelScanResult))
                {
                    // A successful task whose detail is not an active channel scan result ends the
                    // scan without any message.
                    return;
                }

                switch (activeChannelScanResult.Code)
                {
                case ChannelScanResultCode.NotDetected:
                    new OpenSingleMessageWindowMessage()
                        .Do(x => x.Caption = this.Title)
                        .Do(x => x.MessageText = "Not Detect")
                        .Do(x => x.OwnerWindow = this.OwnerWindow)
                        .Send();

                    return;

                case ChannelScanResultCode.Canceled:
                    new OpenSingleMessageWindowMessage()
                        .Do(x => x.Caption = this.Title)
                        .Do(x => x.MessageText = "Canceled")
                        .Do(x => x.OwnerWindow = this.OwnerWindow)
                        .Send();

                    return;

                case ChannelScanResultCode.Detected:
                    // The result window blocks until the user picks an action, which decides
                    // whether the detected channel is applied, scanning repeats, or the backup is
                    // restored.
                    var userAction = OpenActiveChannelScanResultWindow(activeChannelScanResult, this.TransmitterNameProperty, OwnerWindow);
                    switch (userAction)
                    {
                    case ActiveChannelScanUserAction.OK:
                        // The detected band, group and channel are written with false as the last
                        // argument, and the call waits for completion so the setting is applied
                        // before the method returns.
                        this.GroupAndChannelProperty.ChangeData(
                            activeChannelScanResult.Band,
                            activeChannelScanResult.Group,
                            activeChannelScanResult.Channel.Index,
                            false).WaitUntilDone();
                        return;

                    case ActiveChannelScanUserAction.Continue:

                        // This continues the outer loop, which starts a new scan with the same
                        // backup values.
                        continue;

                    case ActiveChannelScanUserAction.Cancel:
                        // This restores the values captured before the first scan and waits for
                        // the change to finish.
                        this.GroupAndChannelProperty.ChangeData(backupBand, backupGroup, backupChannel, false).WaitUntilDone();
                        return;
                    }

                    // An action outside OK, Continue and Cancel leaves the current setting
                    // unchanged.
                    return;

                default:
                    // Any other scan result code ends the scan with no message.
                    return;
                }
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Opens active channel scan result window.
        /// </summary>
        /// <param name="scanResult">The active channel scan result to show in the window.</param>
        /// <param name="transmitterNameProperty">The transmitter name property for source.</param>
        /// <param name="ownerWindow">The owner window of the window descendants from UIViewModelBase class.</param>
        /// <returns>The user action to the window.</returns>
        private static ActiveChannelScanUserAction OpenActiveChannelScanResultWindow(IActiveChannelScanResult scanResult, ITransmitterNameProperty transmitterNameProperty, Window ownerWindow)
        {
            // The group and channel display setting is read each time the window opens, so the
            // channel text and frequency follow the current display type.
            var displaySetting = Context.Instance.ModelLocator.GetInstance<IGpChDisplaySetting>();
            var displayType = displaySetting.DisplayType;

            var scanResultMessage = new OpenActiveChannelScanResultWindowMessage(
                scanResult.Channel.ToDisplayString(displayType),
                scanResult.Channel.ToDisplayFrequency(displayType),
                transmitterNameProperty.DisplayValue,
                ownerWindow);
            MessageUtility.Send(scanResultMessage);

            // The user action is read from the message after sending it, so it is valid only if
            // the window handler sets it before the send returns.
            return scanResultMessage.UserAction;
        }

        #endregion
    }
}
