/*
 * Base for a status viewer page that owns a fixed set of channel slots and keeps the scale of
 * paired diversity channels in step. The constructor builds the slots and subscribes to each one's
 * property changes, and Cleanup removes those subscriptions. When a slot's Scale changes, the
 * handler checks whether it shows channel A of a two-channel receiver in the _1Ch4Diver setting,
 * and if so copies that scale to the slot showing channel B. ScaleMode and Scale are stored as
 * ints so they can be read and written through Interlocked.
 */
using GalaSoft.MvvmLight;
using Sony.WirelessStudio.Fundamental.Constants;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.Models.Utilities;
using Sony.WirelessStudio.Toolkit;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;

namespace Sony.WirelessStudio.Models
{
    abstract class StatusViewerPageBase : ObservableObject, GalaSoft.MvvmLight.ICleanup
    {
        /// <summary>
        /// Static, so every page instance shares one aggregator. The first instance constructed
        /// creates it and later instances reuse it.
        /// </summary>
        protected static DiversitySettingPropertyChangedAggregator _diversitySettingPropertyChangedAggregator;
        /// <summary>
        /// Backing store for ScaleMode as the enum's int value, so Interlocked can read and
        /// exchange it.
        /// </summary>
        private int _scaleModeAsInt;
        private int _scaleAsInt;

        public StatusViewerPageBase(IChannelSelection channelSelection)
        {
            if (channelSelection == null)
            {
                throw new ArgumentNullException(nameof(channelSelection));
            }

            if (_diversitySettingPropertyChangedAggregator == null)
            {
                _diversitySettingPropertyChangedAggregator = new DiversitySettingPropertyChangedAggregator(
                    ServiceLocator.GetInstance<IDeviceRepository>());
            }

            Channels = new List<IStatusViewerChannel>();
            // Every slot is created up front, whether or not a receiver channel is assigned to it
            // later.
            for (var i = 0; i < FixedValue.MaxStatusViewerChannelCount; ++i)
            {
                var channel = new StatusViewerChannel(channelSelection);
                Channels.Add(channel);
                PropertyChangedEventHelper.Observe(channel, StatusViewerChannel_PropertyChanged);
            }
        }

        /// <summary>
        /// Unsubscribes the handlers added in the constructor. The shared static aggregator is left
        /// alone.
        /// </summary>
        public virtual void Cleanup()
        {
            foreach (var channel in Channels)
            {
                PropertyChangedEventHelper.Unobserve(channel, StatusViewerChannel_PropertyChanged);
            }
        }

        protected List<IStatusViewerChannel> Channels { get; }

        public SimpleStatusViewerScaleMode ScaleMode
        {
            get
            {
                // Comparing against 0 and writing 0 leaves the value as it was, so this is just an
                // atomic read.
                return (SimpleStatusViewerScaleMode)Interlocked.CompareExchange(ref _scaleModeAsInt, 0, 0);
            }
            set
            {
                var newValue = (int)value;
                // Returns the prior value. The event fires only when the new value differs from
                // it, so setting the same mode again raises nothing.
                var oldValue = Interlocked.CompareExchange(ref _scaleModeAsInt, newValue, _scaleModeAsInt);
                if (newValue != oldValue)
                {
                    RaisePropertyChanged(nameof(ScaleMode));
                }
            }
        }

        public SimpleStatusControlScale Scale
        {
            get
            {
                return (SimpleStatusControlScale)Interlocked.CompareExchange(ref _scaleAsInt, 0, 0);
            }
            set
            {
                var newValue = (int)value;
                var oldValue = Interlocked.CompareExchange(ref _scaleAsInt, newValue, _scaleAsInt);
                if (newValue != oldValue)
                {
                    RaisePropertyChanged(nameof(Scale));
                }
            }
        }

        private void StatusViewerChannel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var svChannel = sender as IStatusViewerChannel;
            if (svChannel == null)
            {
                return;
            }

            if (e.PropertyName == nameof(IStatusViewerChannel.Scale))
            {
                OnStatusViewerChannelScaleChanged(svChannel);
            }
        }

        private void OnStatusViewerChannelScaleChanged(IStatusViewerChannel svChannel)
        {
            var rchannel = svChannel.ReceiverChannel;
            if (rchannel == null)
            {
                return;
            }

            var receiver = rchannel.Receiver;
            if (receiver == null)
            {
                return;
            }

            // Returning here keeps ChannelAt(1) below from being reached on a single-channel
            // receiver.
            if (receiver.NumberOfChannels < 2)
            {
                return;
            }

            // Skip unless the receiver is in 2ch diversity mode and the channel is A-ch.
            if (!(receiver.DiversitySettingProperty.Value == DiversitySetting._1Ch4Diver
                && receiver.ChannelAt(0) == rchannel))
            {
                return;
            }

            // Propagate Scale to B-ch
            var bChannel = FindChannelFor(receiver.ChannelAt(1));
            // This is null when no slot currently shows channel B. Setting B's Scale raises its
            // own change and re-enters this method, which stops at the A-channel check because B
            // is ChannelAt(1).
            if (bChannel != null)
            {
                bChannel.Scale = svChannel.Scale;
            }
        }

        protected IReceiver FindReceiverFor(IDeviceProperty<DiversitySetting> property)
        {
            // Only DWR devices are searched. A receiver matches when its property is the same
            // instance as the one passed in, and the result is null when none matches.
            return ServiceLocator.GetInstance<IDeviceRepository>().FindDevices(x => x.Type == DeviceType.DWR)
                .Select(x => x as IReceiver).FirstOrDefault(x => x.DiversitySettingProperty == property);
        }

        protected IStatusViewerChannel FindChannelFor(IReceiverChannel receiverChannel)
        {
            // Returns the first slot whose receiver channel matches by
            // ReceiverChannelUtility.Equals, or null when no slot matches.
            return Channels.FirstOrDefault(x => ReceiverChannelUtility.Equals(x.ReceiverChannel, receiverChannel));
        }
    }
}
