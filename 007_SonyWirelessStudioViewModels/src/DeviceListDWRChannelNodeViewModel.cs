/*
 * Represents one receiver channel as a device-list node: it builds the node's display name and
 * channel icon, and it makes the name flash "SLEEP" while the transmitter is in power-save sleep.
 * Initialize subscribes to change notifications from the transmitter name source, the receiver
 * channel, the display settings, the configuration and the power-save property. Each handler then
 * re-raises Name, refreshes the icon or re-evaluates blinking. JudgeBlinkSleep adds this node to a
 * shared blinking trigger, which calls StateChanged on each tick to toggle IsShowSleep. Cleanup
 * must run so that the handlers are detached and the node leaves the trigger.
 */
using System;
using System.ComponentModel;
using GalaSoft.MvvmLight.Threading;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.Toolkit;
using Sony.WirelessStudio.ViewModels.DataSources;
using Sony.WirelessStudio.ViewModels.Constants;
using Sony.WirelessStudio.ViewModels.Utilities;

namespace Sony.WirelessStudio.ViewModels
{
    /// <summary>
    /// The node receives blink ticks through the explicit IBlinkingTriggerClient members at the end
    /// of the class.
    /// </summary>
    public class DeviceListDWRChannelNodeViewModel : DeviceListNodeViewModel, IBlinkingTriggerClient
    {
        /// <summary>
        /// Counts StateChanged calls and is never reset, so a later round of blinking continues
        /// from whatever phase the last round reached.
        /// </summary>
        private int BlinkCount;

        /// <summary>
        /// Resolves the display settings and the trigger registered for BlinkingInterval._500msec
        /// from the context locators, then delegates to the full constructor.
        /// </summary>
        public DeviceListDWRChannelNodeViewModel(
            IReceiver receiver, int channelIndex, IChannelSelection channelSelection,
            IConfiguration configuration)
            : this(receiver, channelIndex, channelSelection, configuration,
                    Context.Instance.ModelLocator.GetInstance<IDisplaySettings>(),
                    Context.Instance.ViewModelLocator.GetInstance<IBlinkingTrigger>(BlinkingInterval._500msec))
        {
        }

        public DeviceListDWRChannelNodeViewModel(IReceiver receiver, int channelIndex, IChannelSelection channelSelection, 
            IConfiguration configuration, IDisplaySettings displaySettings, IBlinkingTrigger blinkingTrigger)
            : base(channelSelection, configuration)
        {
            if (receiver == null)
            {
                throw new ArgumentNullException("receiver");
            }

            // The index must lie in 0..NumberOfChannels-1, so for a two-channel receiver only 0
            // and 1 are accepted.
            if (!((0 <= channelIndex) && (channelIndex < receiver.NumberOfChannels)))
            {
                throw new ArgumentException("Invalid channel index.", "channelIndex");
            }

            if (displaySettings == null)
            {
                throw new ArgumentNullException("displaySettings");
            }

            if (blinkingTrigger == null)
            {
                throw new ArgumentNullException("blinkingTrigger");
            }

            this.Receiver = receiver;
            this.ChannelIndex = channelIndex;
            this.DisplaySettings = displaySettings;

            // The name source is bound to the channel object found at construction, whereas
            // ReceiverChannel looks the channel up again on every access.
            this.NameSource = new TransmitterNameSource(receiver.ChannelAt(channelIndex));

            this.BlinkingTrigger = blinkingTrigger;
        }

        ~DeviceListDWRChannelNodeViewModel()
        {
        }

        private IReceiver Receiver { get; }

        public int ChannelIndex
        {
            get;
        }

        private IReceiverChannel ReceiverChannel
        {
            get
            {
                return this.Receiver?.ChannelAt(this.ChannelIndex);
            }
        }

        private TransmitterNameSource NameSource
        {
            get;
        }

        private IDisplaySettings DisplaySettings
        {
            get;
        }

        private IBlinkingTrigger BlinkingTrigger
        {
            get;
        }

        private IDeviceProperty<PowerSave> PowerSaveProperty
        {
            get;
            set;
        }

        /// <summary>
        /// True during the blink phases in which Name shows "SLEEP" in place of the transmitter
        /// name.
        /// </summary>
        private bool IsShowSleep
        {
            get;
            set;
        }

        public override string Name
        {
            get
            {
                // For example, with both label and Tx name enabled, a label of "Mic" and a
                // sleeping phase, the result is "Mic : SLEEP". When only the label is enabled,
                // nameText is unused, so blinking has no visible effect.
                string nameText = this.IsShowSleep ? "SLEEP" : this.NameSource.ValueForDisplay;

                if (this.DisplaySettings.DeviceListLabel && this.DisplaySettings.DeviceListTxName)
                {
                    return this.ReceiverChannel.LabelName + " : " + nameText;
                }
                else if (this.DisplaySettings.DeviceListTxName)
                {
                    return nameText;
                }
                else if (this.DisplaySettings.DeviceListLabel)
                {
                    return this.ReceiverChannel.LabelName;
                }
                else
                {
                    return string.Empty;
                }
            }
        }

        public override void Initialize()
        {
            base.Initialize();

            // Handlers are attached before any state is read, so later changes are not missed.
            PropertyChangedEventHelper.Observe(this.NameSource, this.TransmitterNameSource_PropertyChanged);
            PropertyChangedEventHelper.Observe(this.ReceiverChannel, this.ReceiverChannel_PropertyChanged);
            PropertyChangedEventHelper.Observe(this.DisplaySettings, this.DisplaySettings_PropertyChanged);
            PropertyChangedEventHelper.Observe(this.Configuration, this.Configuration_PropertyChanged);

            // The as cast yields null when the property is not an IDeviceProperty<PowerSave>.
            this.PowerSaveProperty = this.ReceiverChannel.GetProperty(TXPropertyIDs.PowerSave) as IDeviceProperty<PowerSave>;
            PropertyChangedEventHelper.Observe(this.PowerSaveProperty, this.PowerSaveProperty_PropertyChanged);

            this.UpdateIconImageUri();

            this.UpdateChildren();

            // JudgeBlinkSleep runs last because it reads PowerSaveProperty.Value, which is only
            // assigned a few lines above.
            this.JudgeBlinkSleep();
        }

        public override void Cleanup()
        {
            PropertyChangedEventHelper.Unobserve(this.DisplaySettings, this.DisplaySettings_PropertyChanged);
            PropertyChangedEventHelper.Unobserve(this.ReceiverChannel, this.ReceiverChannel_PropertyChanged);
            PropertyChangedEventHelper.Unobserve(this.NameSource, this.TransmitterNameSource_PropertyChanged);
            PropertyChangedEventHelper.Unobserve(this.Configuration, this.Configuration_PropertyChanged);
            PropertyChangedEventHelper.Unobserve(this.PowerSaveProperty, this.PowerSaveProperty_PropertyChanged);

            // Leaving the trigger stops StateChanged from reaching a node that has been torn down.
            // The contains check skips removal when the node was never added.
            if (this.BlinkingTrigger.ContainsClient(this))
            {
                this.BlinkingTrigger.RemoveClient(this);
            }

            // The name source is created in the constructor and owned by this node, so it is
            // cleaned up here.
            this.NameSource.Cleanup();
            base.Cleanup();
        }

        /// <summary>
        /// A standalone receiver (one with no parent) picks the channel 1 or channel 2 image by
        /// ChannelIndex. A receiver inside a portable base unit gets a number that runs in sequence
        /// across the unit's slots. Any other parent type, or an index above 1, gives no icon.
        /// </summary>
        protected override string IconImageName
        {
            get
            {
                IReceiverChannel receiverChannel = this.ReceiverChannel;

                if (receiverChannel == null)
                {
                    return null;
                }
                else if (this.Receiver.ParentDevice == null)
                {
                    if (this.ChannelIndex == 0)
                    {
                        return receiverChannel.IsActive ? "DeviceListChannel1.png" : "DeviceListChannel1Unconnected.png";
                    }
                    else if(this.ChannelIndex == 1)
                    {
                        return receiverChannel.IsActive ? "DeviceListChannel2.png" : "DeviceListChannel2Unconnected.png";
                    }
                    else
                    {
                        return null;
                    }
                }
                else if (this.Receiver.ParentDevice.Type == DeviceType.PB)
                {
                    string imageName = null;

                    IPortableBaseUnit parentPortableBaseUnit = this.Receiver.ParentDevice as IPortableBaseUnit;

                    // Scans every slot for a mounted receiver with the same IP address as this
                    // one, and the last match wins. For example, a match in slot 1 with
                    // ChannelIndex 1 gives 1*2+1+1 = 4, which yields "DeviceListChannel4.png", or
                    // "DeviceListChannel4Unconnected.png" when the channel is inactive. With no
                    // match the result is null.
                    for (int channelIndex = 0; channelIndex < parentPortableBaseUnit.NumberOfChannels; channelIndex++)
                    {
                        IReceiver tmpReceiver = parentPortableBaseUnit.ReceiverAt(channelIndex);
                        if (tmpReceiver != null && tmpReceiver.IsMounted && this.Receiver.IPAddress == tmpReceiver.IPAddress)
                        {
                            if (this.ChannelIndex == 0 || this.ChannelIndex == 1)
                            {
                                int sequentialChannel = (channelIndex * 2) + this.ChannelIndex + 1;

                                if (receiverChannel.IsActive)
                                {
                                    imageName = "DeviceListChannel" + sequentialChannel.ToString().Trim() + ".png";
                                }
                                else
                                {
                                    imageName = "DeviceListChannel" + sequentialChannel.ToString().Trim() + "Unconnected.png";
                                }
                            }
                            else
                            {
                                imageName = null;
                            }
                        }
                    }

                    return imageName;
                }
                else
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// The receiver channel is the object whose settings are saved or loaded for this node.
        /// </summary>
        public override object ObjectToSaveOrLoadSingleSettings
        {
            get
            {
                return this.ReceiverChannel;
            }
        }

        /// <summary>
        /// A channel is a leaf node, so there are no children to build.
        /// </summary>
        protected override void UpdateChildren()
        {
        }

        private void ReceiverChannel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // A label change affects only Name, and an IsActive change affects only the icon.
            switch (e.PropertyName)
            {
                case "LabelName":
                    this.RaisePropertyChanged("Name");
                    break;

                case "IsActive":
                    this.UpdateIconImageUri();
                    break;
            }
        }

        private void TransmitterNameSource_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "ValueForDisplay")
            {
                this.RaisePropertyChanged("Name");
            }
        }

        private void DisplaySettings_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "DeviceListLabel":
                    this.RaisePropertyChanged("Name");
                    break;

                // Turning the Tx name off also stops blinking, because JudgeBlinkSleep requires
                // the Tx name to be shown.
                case "DeviceListTxName":
                    this.RaisePropertyChanged("Name");
                    this.JudgeBlinkSleep();
                    break;
            }
        }

        private void Configuration_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The blink condition reads OnlineMode, but the configuration reports this through
            // RunningMode notifications.
            if (e.PropertyName == "RunningMode")
            {
                this.JudgeBlinkSleep();
            }
        }

        private void PowerSaveProperty_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Value")
            {
                this.JudgeBlinkSleep();
            }
        }

        /// <summary>
        /// Blinking is wanted only when the node is online, the transmitter reports Sleep and Tx
        /// names are shown. A change in any of these three reaches this method through the handlers
        /// above. Membership changes go through CheckBeginInvokeOnUI, which runs the action at once
        /// on the UI thread and queues it otherwise. The contains checks prevent a duplicate add or
        /// remove.
        /// </summary>
        private void JudgeBlinkSleep()
        {
            if (this.Configuration.OnlineMode
                 && this.PowerSaveProperty.Value == PowerSave.Sleep
                 && this.DisplaySettings.DeviceListTxName)
            {
                // do blink.
                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                {
                    if (!this.BlinkingTrigger.ContainsClient(this))
                    {
                        this.BlinkingTrigger.AddClient(this);
                    }
                });
            }
            else
            {
                // do not blink.
                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                {
                    if (this.BlinkingTrigger.ContainsClient(this))
                    {
                        this.BlinkingTrigger.RemoveClient(this);
                    }
                });
            }
        }

        /// <summary>
        /// The visible argument is ignored, and the phase comes from BlinkCount, so the display
        /// switches every second tick. Count 0 shows SLEEP, 1 keeps it, 2 shows the name, 3 keeps
        /// it and 4 shows SLEEP again.
        /// </summary>
        void IBlinkingTriggerClient.StateChanged(bool visible)
        {
            if (this.BlinkCount % 4 == 0)
            {
                this.IsShowSleep = true;
                this.RaisePropertyChanged("Name");
            }
            else if (this.BlinkCount % 2 == 0)
            {
                this.IsShowSleep = false;
                this.RaisePropertyChanged("Name");
            }
            this.BlinkCount++;
        }

        /// <summary>
        /// Restores the normal name when the trigger stops blinking, whatever phase was showing.
        /// </summary>
        void IBlinkingTriggerClient.Finished()
        {
            this.IsShowSleep = false;
            this.RaisePropertyChanged("Name");
        }
    }
}
