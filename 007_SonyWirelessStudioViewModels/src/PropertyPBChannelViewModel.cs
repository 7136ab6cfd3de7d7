/*
 * Builds the view model for one pair of receiver channels, given a zero-based pair index. When a
 * receiver is supplied, it takes the configuration and the channel-plan provider from the shared
 * locators. It then creates a status source and a channel tab view model for receiver channels 0
 * and 1, and fills in the two display strings. Without a receiver, none of these children exist
 * and the pair reports itself disabled. Cleanup releases the children before the base class.
 */
using System;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.Toolkit;
using Sony.WirelessStudio.ViewModels.DataSources;
using Sony.WirelessStudio.ViewModels.Utilities;
using GalaSoft.MvvmLight;

namespace Sony.WirelessStudio.ViewModels
{
    public class PropertyPBChannelViewModel : ViewModelBase
    {
        private string channelNoAndLabelString_1;
        private string channelNoAndLabelString_2;

        /// <summary>
        /// Channel numbers are 1-based and two per pair: channelIndex 2 gives ChannelNumber1 = 5
        /// and ChannelNumber2 = 6. A null receiver leaves the sources, tabs and label strings null.
        /// </summary>
        public PropertyPBChannelViewModel(int channelIndex, IReceiver receiver, SettingLockSource settingLockSource, ISettingLockSetting settingLockSetting, bool isDisplayLabel)
        {
            ChannelIndex = channelIndex;
            ChannelNumber1 = ChannelIndex * 2 + 1;
            ChannelNumber2 = ChannelIndex * 2 + 2;
            Receiver = receiver;

            if (Receiver != null)
            {
                var configuration = Context.Instance.ModelLocator.GetInstance<IConfiguration>();
                // A missing configuration or provider in the locator throws here, so the locators
                // must be populated before this constructor runs.
                if (configuration == null) { throw new ArgumentNullException(nameof(configuration)); }
                var channelPlanSourceProvider = Context.Instance.ViewModelLocator.GetInstance<IChannelPlanSourceProvider>();
                if (channelPlanSourceProvider == null) { throw new ArgumentNullException(nameof(channelPlanSourceProvider)); }

                StatusSource1 = new PropertyDWRStatusSource(Receiver, 0, configuration, channelPlanSourceProvider);
                StatusSource2 = new PropertyDWRStatusSource(Receiver, 1, configuration, channelPlanSourceProvider);

                Channel1 = new PropertyChannelTabViewModel(Receiver, 0, settingLockSource, settingLockSetting, true);
                Channel2 = new PropertyChannelTabViewModel(Receiver, 1, settingLockSource, settingLockSetting, true);

                // Each string starts as the bare number. The label is appended after two spaces
                // only when isDisplayLabel is true, the channel exists and its LabelName is
                // non-empty: channel number 5 with label "Lead" becomes "5  Lead".
                ChannelNoAndLabelString_1 = ChannelNumber1.ToString();
                ChannelNoAndLabelString_2 = ChannelNumber2.ToString();

                if (isDisplayLabel)
                {
                    if (Receiver.ChannelAt(0) != null)
                    {
                        if (!string.IsNullOrEmpty(Receiver.ChannelAt(0)?.LabelName))
                        {
                            ChannelNoAndLabelString_1 = ChannelNoAndLabelString_1 + "  " + Receiver.ChannelAt(0).LabelName;
                        }
                    }

                    if (Receiver.ChannelAt(1) != null)
                    {
                        if (!string.IsNullOrEmpty(Receiver.ChannelAt(1)?.LabelName))
                        {
                            ChannelNoAndLabelString_2 = ChannelNoAndLabelString_2 + "  " + Receiver.ChannelAt(1).LabelName;
                        }
                    }
                }
            }
        }

        public int ChannelIndex { get; }
        public IReceiver Receiver { get; }
        public PropertyDWRStatusSource StatusSource1 { get; }
        public PropertyDWRStatusSource StatusSource2 { get; }
        public PropertyChannelTabViewModel Channel1 { get; }
        public PropertyChannelTabViewModel Channel2 { get; }
        /// <summary>
        /// Computed on each read from the receiver given to the constructor, so it is false exactly
        /// when the children were never created.
        /// </summary>
        public bool IsEnabled => Receiver != null;
        public int ChannelNumber1 { get; }
        public int ChannelNumber2 { get; }

        /// <summary>
        /// The setter raises PropertyChanged on every assignment, even when the value does not
        /// change.
        /// </summary>
        public string ChannelNoAndLabelString_1
        {
            get => channelNoAndLabelString_1;
            set
            {
                channelNoAndLabelString_1 = value;
                RaisePropertyChanged(nameof(ChannelNoAndLabelString_1));
            }
        }
        public string ChannelNoAndLabelString_2
        {
            get => channelNoAndLabelString_2;
            set
            {
                channelNoAndLabelString_2 = value;
                RaisePropertyChanged(nameof(ChannelNoAndLabelString_2));
            }
        }

        /// <summary>
        /// The null-conditional calls cover a pair built without a receiver, where the tabs and
        /// status sources were never created.
        /// </summary>
        public override void Cleanup()
        {
            Channel1?.Cleanup();
            Channel2?.Cleanup();
            StatusSource1?.Cleanup();
            StatusSource2?.Cleanup();

            base.Cleanup();
        }
    }
}
