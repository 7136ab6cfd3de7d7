/*
 * Backs the status panel for one receiver channel. It forwards the group/channel label and the
 * frequency from a ChannelPlanSource obtained from a provider, and it exposes a sub-status source.
 * It also switches the RF meter and the panel's visibility based on the receiver's diversity
 * setting. While an RX search is active, it registers with a shared 500 ms blinking trigger, which
 * then drives IsBlinkingBySearchedRX. The constructor validates its arguments, gathers its
 * collaborators, computes the initial visibility and subscribes to changes. Cleanup reverses these
 * steps and also cleans up the ChannelPlanSource.
 */
using System;
using System.ComponentModel;
using System.Linq;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using GalaSoft.MvvmLight.Threading;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.Toolkit;
using Sony.WirelessStudio.ViewModels.Utilities;
using Sony.WirelessStudio.ViewModels.Constants;

namespace Sony.WirelessStudio.ViewModels.DataSources
{
    using DiversitySettingType = DiversitySetting;

    public class PropertyDWRStatusSource : ViewModelBase, IBlinkingTriggerClient
    {
        /// <summary>
        /// These defaults show the 2-diversity meter and the view. They stay in place for any
        /// channel the Switch methods skip, and for diversity values those methods do not handle.
        /// </summary>
        private bool is2DiverRFMeterVisible = true;
        private bool is4DiverRFMeterVisible;
        private bool isBlinkingBySearchedRX;
        private bool isThisViewVisible = true;

        internal PropertyDWRStatusSource(IReceiver receiver, int channelIndex, IConfiguration configuration, IChannelPlanSourceProvider channelPlanSourceProvider)
        {
            if (receiver == null)
            {
                throw new ArgumentNullException(nameof(receiver));
            }

            // Valid indices run from 0 to NumberOfChannels - 1. For example, a two-channel
            // receiver accepts only 0 and 1.
            if ((channelIndex < 0) || (channelIndex >= receiver.NumberOfChannels))
            {
                throw new ArgumentException("Invalid channel index.", nameof(channelIndex));
            }

            if (configuration == null)
            {
                throw new ArgumentNullException(nameof(configuration));
            }

            if (channelPlanSourceProvider == null)
            {
                throw new ArgumentNullException(nameof(channelPlanSourceProvider));
            }

            if (receiver.ChannelAt(channelIndex) == null)
            {
                throw new ArgumentNullException("receiverChannel");
            }


            var channelPlanSource = channelPlanSourceProvider.Request(receiver.ChannelAt(channelIndex));
            if (channelPlanSource == null)
            {
                throw new ArgumentException("Failed to get ChannelPlanSource from provider", nameof(channelPlanSourceProvider));
            }

            // The trigger is resolved with a 500 ms interval. This instance becomes a client only
            // while the RX search property is set to Search.
            this.BlinkingTrigger = Context.Instance.ViewModelLocator.GetInstance<IBlinkingTrigger>(BlinkingInterval._500msec);
            this.ChannelIndex = channelIndex;
            this.ReceiverChannel = receiver.ChannelAt(channelIndex);
            this.SubStatusSource = Context.Instance.ViewModelLocator.GetInstance<IReceiverChannelDataSourceProvider>().Request(this.ReceiverChannel);
            this.ChannelPlanSource = channelPlanSource;
            this.DiversitySetting = receiver.DiversitySettingProperty;
            // Both Switch methods read DiversitySetting and ChannelIndex, so they must run after
            // those properties are assigned.
            this.SwitchRFMeterDiversity();
            this.SwitchThisViewVisibility();

            PropertyChangedEventHelper.Observe(this.ChannelPlanSource, this.ChannelPlanSource_PropertyChanged);
            PropertyChangedEventHelper.Observe(this.DiversitySetting, this.DiversitySetting_PropertyChanged);
            PropertyChangedEventHelper.Observe(this.ReceiverChannel.RXSearchProperty, this.RXSearchProperty_PropertyChanged);

            // Applies the current search state right away, so blinking starts if a search is
            // already active when the instance is created.
            this.UpdateRXSearchBlinkState(this.ReceiverChannel.RXSearchProperty);
        }

        public override void Cleanup()
        {
            base.Cleanup();

            // RemoveClient is called whether or not this instance was ever added to the trigger.
            this.BlinkingTrigger.RemoveClient(this);

            PropertyChangedEventHelper.Unobserve(this.ChannelPlanSource, this.ChannelPlanSource_PropertyChanged);
            PropertyChangedEventHelper.Unobserve(this.DiversitySetting, this.DiversitySetting_PropertyChanged);
            PropertyChangedEventHelper.Unobserve(this.ReceiverChannel.RXSearchProperty, this.RXSearchProperty_PropertyChanged);

            // The ChannelPlanSource obtained from the provider is cleaned up here, which detaches
            // its handlers as well.
            this.ChannelPlanSource.Cleanup();
        }

        private ChannelPlanSource ChannelPlanSource { get; }

        /// <summary>
        /// Both getters forward to ChannelPlanSource, and ChannelPlanSource_PropertyChanged
        /// re-raises their change notifications under these names.
        /// </summary>
        public string GroupAndChannel => this.ChannelPlanSource.GroupAndChannel;

        public string Frequency => this.ChannelPlanSource.Frequency;

        public ReceiverChannelStatusSource SubStatusSource { get; }

        private int ChannelIndex { get; }

        private ISelectableDeviceProperty<DiversitySetting> DiversitySetting { get; }

        private IReceiverChannel ReceiverChannel { get; }

        private IBlinkingTrigger BlinkingTrigger { get; }

        public bool Is2DiverRFMeterVisible
        {
            get => this.is2DiverRFMeterVisible;
            set
            {
                if (this.is2DiverRFMeterVisible != value)
                {
                    this.is2DiverRFMeterVisible = value;
                    this.RaisePropertyChanged(nameof(this.Is2DiverRFMeterVisible));
                }
            }
        }

        public bool Is4DiverRFMeterVisible
        {
            get => this.is4DiverRFMeterVisible;
            set
            {
                if (this.is4DiverRFMeterVisible != value)
                {
                    this.is4DiverRFMeterVisible = value;
                    this.RaisePropertyChanged(nameof(this.Is4DiverRFMeterVisible));
                }
            }
        }

        public bool IsThisViewVisible
        {
            get => this.isThisViewVisible;
            set
            {
                if (this.isThisViewVisible != value)
                {
                    this.isThisViewVisible = value;
                    this.RaisePropertyChanged(nameof(this.IsThisViewVisible));
                }
            }
        }

        public bool IsBlinkingBySearchedRX
        {
            get
            {
                return this.isBlinkingBySearchedRX;
            }
            set
            {
                if (this.isBlinkingBySearchedRX != value)
                {
                    this.isBlinkingBySearchedRX = value;
                    this.RaisePropertyChanged(nameof(this.IsBlinkingBySearchedRX));
                }
            }
        }

        /// <summary>
        /// Only channel 0 switches its meters. 1Ch4Diver shows the 4-diversity meter and 2Ch2Diver
        /// shows the 2-diversity meter. Any other value, or a null setting, leaves both flags
        /// unchanged. In each branch the meter being hidden is turned off before the other is
        /// turned on.
        /// </summary>
        private void SwitchRFMeterDiversity()
        {
            if (this.ChannelIndex != 0)
            {
                return;
            }
            if (this.DiversitySetting?.Value == DiversitySettingType._1Ch4Diver)
            {
                this.Is2DiverRFMeterVisible = false;
                this.Is4DiverRFMeterVisible = true;
            }
            else if (this.DiversitySetting?.Value == DiversitySettingType._2Ch2Diver)
            {
                this.Is4DiverRFMeterVisible = false;
                this.Is2DiverRFMeterVisible = true;
            }
        }

        /// <summary>
        /// Only channel 1 changes visibility: it is hidden under 1Ch4Diver. A null setting compares
        /// as not equal, so the view stays visible.
        /// </summary>
        private void SwitchThisViewVisibility()
        {
            if (this.ChannelIndex != 1)
            {
                return;
            }
            this.IsThisViewVisible = this.DiversitySetting?.Value != DiversitySettingType._1Ch4Diver;
        }

        private void UpdateRXSearchBlinkState(IDeviceProperty<RXSearch> rxSearchProperty)
        {
            // The property can be null here when the event sender failed the cast in
            // RXSearchProperty_PropertyChanged.
            if (rxSearchProperty == null)
            {
                return;
            }

            // ContainsClient guards keep a repeated Search from adding this client twice and an
            // off state from removing it twice.
            if (rxSearchProperty.Value == RXSearch.Search)
            {
                if (!this.BlinkingTrigger.ContainsClient(this))
                {
                    this.BlinkingTrigger.AddClient(this);
                }
            }
            else
            {
                if (this.BlinkingTrigger.ContainsClient(this))
                {
                    this.BlinkingTrigger.RemoveClient(this);
                }
            }
        }

        /// <summary>
        /// A group or channel name change raises GroupAndChannel here, and ChannelPlanSource raises
        /// it again if the rebuilt label actually differs.
        /// </summary>
        private void ChannelPlanSource_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case nameof(ChannelPlanSource.GroupName):
                    this.RaisePropertyChanged(nameof(this.GroupAndChannel));
                    break;
                case nameof(ChannelPlanSource.ChannelName):
                    this.RaisePropertyChanged(nameof(this.GroupAndChannel));
                    break;
                case nameof(ChannelPlanSource.Frequency):
                    this.RaisePropertyChanged(nameof(this.Frequency));
                    break;
                case nameof(ChannelPlanSource.GroupAndChannel):
                    this.RaisePropertyChanged(nameof(this.GroupAndChannel));
                    break;
            }
        }

        private void DiversitySetting_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Diversity changes can affect both channel 0's meters and channel 1's visibility.
            // Each method exits early for channels it does not handle.
            if (e.PropertyName == "Value")
            {
                this.SwitchRFMeterDiversity();
                this.SwitchThisViewVisibility();
            }
        }

        private void RXSearchProperty_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Value")
            {
                // avoid threading error
                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                {
                    // The sender is passed along rather than the stored property. A sender of
                    // another type becomes null and is ignored.
                    this.UpdateRXSearchBlinkState(sender as IDeviceProperty<RXSearch>);
                });
            }
        }

        /// <summary>
        /// The trigger reports each blink phase here, and IsBlinkingBySearchedRX follows it.
        /// </summary>
        void IBlinkingTriggerClient.StateChanged(bool visible)
        {
            this.IsBlinkingBySearchedRX = visible;
        }

        void IBlinkingTriggerClient.Finished()
        {
            // Resetting to false when the trigger finishes keeps the indicator from staying lit on
            // the last phase.
            this.IsBlinkingBySearchedRX = false;
        }
    }
}
