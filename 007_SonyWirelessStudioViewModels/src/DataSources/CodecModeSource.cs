/*
 * Lets the user pick a receiver channel's codec mode, with confirmation and result dialogs sent
 * through MVVM Light messaging. The SelectedIndex setter is the entry point. It records the index
 * to fall back to, then in online mode asks the user before writing, with wording that depends on
 * whether the change is also sent to the transmitter; offline, it writes at once. Writing goes
 * through Value, which runs the device's async editor, blocks until the task ends and reports
 * success or two known errors. A declined change restores the earlier index over two dispatcher
 * passes.
 */
using GalaSoft.MvvmLight.Threading;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.ViewModels.Constants;
using Sony.WirelessStudio.ViewModels.Messaging;
using Sony.WirelessStudio.ViewModels.Utilities;
using System.Windows;

namespace Sony.WirelessStudio.ViewModels.DataSources
{
    public class CodecModeSourceItem : ItemsSourceItemBase<CodecMode>
    {
        public CodecModeSourceItem(CodecMode value)
            : base(value)
        {
        }

        public override string StringValue 
        {
            get 
            {
                // NoFunction shows the shared no-function text instead of an enum display name.
                if (Value == CodecMode.NoFunction)
                {
                    return CommonConstants.NoFunction;
                }
                return Value.ToDisplayName();
            }
        }
    }

    public class CodecModeSource : DevicePropertyItemsSourceBase<CodecMode, CodecModeSourceItem>
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public CodecModeSource(
            IReceiverChannel receiverChannel,
            IConfiguration configuration)
            : this(receiverChannel.GetProperty(RXPropertyIDs.CodecMode) as ISelectableDeviceProperty<CodecMode>)
        {
            // These run after the chained constructor, so the Configuration it fetched from the
            // locator is replaced by the one passed in.
            ReceiverChannel = receiverChannel;
            Configuration = configuration;

            // CodecModeProperty is null when the channel's property is not an ICodecModeProperty;
            // this constructor rejects that, but the other constructor does not check it.
            if (CodecModeProperty == null)
            {
                throw new System.ArgumentNullException("CodecModeProperty");
            }

            IsNeedToRevert = false;
            // -1 means no earlier index has been recorded yet.
            RevertIndex = -1;
        }

        public CodecModeSource(ISelectableDeviceProperty<CodecMode> deviceProperty)
            : base(deviceProperty, shouldUpdateItems: true)
        {
            CodecModeProperty = this.DeviceProperty as ICodecModeProperty;
            Configuration = Context.Instance.ModelLocator.GetInstance<IConfiguration>();
            CodecModePropertyChangeOption = new CodecModePropertyChangeOption();
        }

        /// <summary>
        /// Gets or Sets the selected index.
        /// </summary>
        /// <remarks>Overrides super class.</remarks>
        public override int SelectedIndex
        {
            get
            {
                return selectedIndex;
            }
            set
            {
                // The index is cast straight to CodecMode, so the item order must match the enum's
                // numeric values: index n selects the mode whose value is n.
                var newIndex = value;

                // RevertIndex is not overwritten while a revert is pending, so the index from
                // before the declined choice is kept until it is restored.
                if (false == IsNeedToRevert)
                {
                    RevertIndex = selectedIndex;
                }

                // The new index is shown at once, before the user is asked or the device is
                // written.
                selectedIndex = newIndex;
                RaisePropertyChanged("SelectedIndex");

                if (Configuration.OnlineMode)
                {
                    // Whether the change also goes to the transmitter is decided here and stored
                    // in the option object that Value later passes to ChangeValue.
                    CodecModePropertyChangeOption.ShouldSendDataToTransmitter = CodecModeProperty.CanSendDataToTransmitter((CodecMode)newIndex);
                    
                    OpenMessageBoxMessage message = null;
                    if (CodecModePropertyChangeOption.ShouldSendDataToTransmitter)
                    {
                        message = new OpenMessageBoxMessage(
                            "Are you sure to change the receiver's codec mode\nsetting, and send the setting to the transmitter?",
                            "Codec mode",
                            MessageBoxButton.YesNo,
                            MessageBoxImage.Question,
                            MessageBoxResult.OK);
                    }
                    else
                    {
                        message = new OpenMessageBoxMessage(
                            "Are you sure to change the receiver's codec mode setting?",
                            "Codec mode",
                            MessageBoxButton.YesNo,
                            MessageBoxImage.Question,
                            MessageBoxResult.OK);
                    }

                    // Queued on the dispatcher, so the setter returns before the dialog is shown.
                    DispatcherHelper.RunAsync(() =>
                    {
                        // message.Result is read right after Send returns, so it holds whatever
                        // the receiving handler set during Send.
                        GalaSoft.MvvmLight.Messaging.Messenger.Default.Send(message, OpenMessageBoxMessage.Token);
                        if (message.Result == System.Windows.MessageBoxResult.Yes)
                        {
                            Value = (CodecMode)newIndex;
                            // After the write, the index is resynchronised through
                            // UpdateSelectedIndex on a later dispatcher pass.
                            DispatcherHelper.RunAsync(() => UpdateSelectedIndex());
                        }
                        else
                        {
                            // The revert takes two passes: SelectedIndex is raised while the
                            // declined value is still set, then a later pass writes RevertIndex
                            // straight to the field and raises again; the flag keeps RevertIndex
                            // from being overwritten in between.
                            IsNeedToRevert = true;
                            RaisePropertyChanged("SelectedIndex");
                            DispatcherHelper.RunAsync(() =>
                            {
                                this.selectedIndex = this.RevertIndex;
                                RaisePropertyChanged("SelectedIndex");
                                IsNeedToRevert = false;
                            });
                        }
                    });
                }
                else
                {
                    // Offline, nothing is sent to the transmitter and no confirmation is asked.
                    CodecModePropertyChangeOption.ShouldSendDataToTransmitter = false;
                    Value = (CodecMode)newIndex;

                    DispatcherHelper.RunAsync(() => UpdateSelectedIndex());
                }
            }
        }

        private IReceiverChannel ReceiverChannel { get; }

        private IConfiguration Configuration { get; }

        private ICodecModeProperty CodecModeProperty { get; }

        private CodecModePropertyChangeOption CodecModePropertyChangeOption { get; }

        private bool IsNeedToRevert { get; set; }

        private int RevertIndex { get; set; }

        public CodecMode Value
        {
            get
            {
                return this.DeviceProperty.Value;
            }
            set
            {
                // If the property has no async editor, the set does nothing.
                if (this.DeviceProperty is IDevicePropertyAsyncEditor<CodecMode>)
                {
                    var propAsyncEditor = (IDevicePropertyAsyncEditor<CodecMode>)this.DeviceProperty;
                    var task = propAsyncEditor.ChangeValue(value, CodecModePropertyChangeOption);
                    // Blocks the calling thread until the task ends; in the online path this runs
                    // inside a dispatcher callback, so the UI thread waits.
                    task.WaitUntilDone();
                    if (task.Result.ResultCode == TaskResultCode.Complete)
                    {
                        // Value change is raised only when the task completes.
                        this.RaisePropertyChanged("Value");

                        if (CodecModePropertyChangeOption.ShouldSendDataToTransmitter)
                        {
                            MessageUtility.Send<OpenMessageBoxMessage>(new OpenMessageBoxMessage(
                                "It succeeded in the setting of Codec mode to Transmitter.",
                                "Codec mode",
                                MessageBoxButton.OK,
                                MessageBoxImage.Information,
                                MessageBoxResult.OK));
                        }
                    }
                    else
                    {
                        var errors = task.Result.Errors;
                        // Only these two domain and code pairs produce an error message; any other
                        // failure shows nothing.
                        if (ErrorUtility.ErrorsContain(errors, TXCommonError.Domain, 1))
                        {
                            OpenErrorMessageBox("A remote communication between the receiver and the transmitter is disconnected.");
                        }
                        else if (ErrorUtility.ErrorsContain(errors, CommonError.Domain, 3))
                        {
                            OpenErrorMessageBox("The setting of Codec mode to the transmitter was not completed in time.");
                        }
                    }
                }
            }
        }

        private static void OpenErrorMessageBox(string messageText)
        {
            MessageUtility.Send<OpenMessageBoxMessage>(new OpenMessageBoxMessage(
                messageText,
                "Codec mode",
                MessageBoxButton.OK,
                MessageBoxImage.Error,
                MessageBoxResult.OK));
        }

        protected override CodecModeSourceItem CreateItemFor(CodecMode value)
        {
            return new CodecModeSourceItem(value);
        }

        /// <summary>
        /// A property with no function shows a single NoFunction item.
        /// </summary>
        protected override CodecModeSourceItem CreateItemForNoFunction()
        {
            return new CodecModeSourceItem(CodecMode.NoFunction);
        }

        protected override CodecMode ValueFor(CodecModeSourceItem item)
        {
            return item.Value;
        }

        protected override bool ItemIsForValue(CodecModeSourceItem item, CodecMode value)
        {
            return item.Value == value;
        }
    }
}
