/*
 * A device-list tree node for a receiver that shows one child node per displayable receiver
 * channel and keeps that child list in step as channels become displayable or hidden. The
 * constructor takes a fixed snapshot of the receiver's channels and subscribes to each one's
 * property changes, and Cleanup unsubscribes from that same snapshot. Change events are passed to
 * the UI thread, and only "IsDisplayable" changes lead to UpdateChildrenVisiblility. That method
 * adds or removes only the node for channel index 1. If the removed node was selected, it first
 * moves the selection to the first child and announces the change through the default messenger.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using GalaSoft.MvvmLight.Messaging;
using GalaSoft.MvvmLight.Threading;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.Toolkit;
using Sony.WirelessStudio.ViewModels.Messaging;

namespace Sony.WirelessStudio.ViewModels
{
    public class DeviceListDWRNodeViewModel : DeviceListDeviceNodeViewModel
    {
        public DeviceListDWRNodeViewModel(IReceiver receiver, IChannelSelection channelSelection, IConfiguration configuration)
            : base(receiver, channelSelection, configuration)
        {
            // The channel list is captured once here, so channels that are added to the receiver
            // later are neither observed nor unobserved.
            int numberOfChannels = Receiver.NumberOfChannels;
            List<IReceiverChannel> receiverChannels = new List<IReceiverChannel>(numberOfChannels);
            for (int i = 0; i < numberOfChannels; ++i)
            {
                receiverChannels.Add(Receiver.ChannelAt(i));
            }
            ReceiverChannels = receiverChannels;

            // Subscribing to every captured channel lets a change in any channel's IsDisplayable
            // update the visible children.
            ObservePropertyChanged(ReceiverChannels, ReceiverChannel_PropertyChanged);
        }

        public override void Cleanup()
        {
            // Unsubscribing uses the same captured list as the constructor, so every handler that
            // was attached is detached before base cleanup runs.
            UnobservePropertyChanged(ReceiverChannels, ReceiverChannel_PropertyChanged);
            base.Cleanup();
        }

        private IReceiver Receiver
        {
            // Device comes from the base class, and the "as" cast yields null when it is not an
            // IReceiver.
            get { return Device as IReceiver; }
        }

        private List<IReceiverChannel> ReceiverChannels { get; }

        protected override string IconImageName => IsConnected ? "DeviceListDWR.png" : "DeviceListDWRUnconnected.png";

        /// <summary>
        /// The child list is rebuilt from scratch, and each child keeps its channel index. For
        /// example, with 2 channels where only channel 0 is displayable, one child is created for
        /// index 0.
        /// </summary>
        protected override void UpdateChildren()
        {
            ClearChildren();

            int numberOfChannels = Receiver.NumberOfChannels;
            for (int i = 0; i < numberOfChannels; ++i)
            {
                if (Receiver.ChannelAt(i).IsDisplayable)
                {
                    var child = new DeviceListDWRChannelNodeViewModel(Receiver, i, ChannelSelection, Configuration);
                    // Each child is initialized and linked to this parent before it is added to
                    // the collection.
                    child.Initialize();

                    child.Parent = this;
                    AddChild(child);
                }
            }
        }

        /// <summary>
        /// Only channel index 1 is handled here, and the child count tells whether its node is
        /// present. With 1 child, a node is added if channel 1 is displayable. With 2 children, the
        /// second node is removed if channel 1 is not displayable. The method returns early when no
        /// channel is returned for index 1.
        /// </summary>
        private void UpdateChildrenVisiblility()
        {
            IReceiverChannel channel = Receiver.ChannelAt(1);
            if (channel == null)
            {
                return;
            }

            if (Children.Count() == 1)
            {
                if (channel.IsDisplayable)
                {
                    var child = new DeviceListDWRChannelNodeViewModel(Receiver, 1, ChannelSelection, Configuration);
                    child.Initialize();

                    child.Parent = this;
                    AddChild(child);
                }
            }
            else if (Children.Count() == 2)
            {
                if (!channel.IsDisplayable)
                {
                    var child = Children.ElementAt(1);
                    if (child != null)
                    {
                        // The selection moves to the first child before removal, so a selected
                        // node still exists, and the message tells listeners which node is now
                        // selected.
                        if (child.IsSelected)
                        {
                            child.IsSelected = false;
                            var another = Children.ElementAt(0) as DeviceListDWRChannelNodeViewModel;
                            another.IsSelected = true;

                            Messenger.Default.Send(new ChangeDeviceNodeSelectionMessage(another), ChangeDeviceNodeSelectionMessage.Token);
                        }

                        RemoveChild(child);
                    }
                }
            }
        }

        private void ReceiverChannel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Events can arrive on any thread, so the check and any change to Children run on the
            // UI thread.
            DispatcherHelper.CheckBeginInvokeOnUI(() =>
            {
                if (e.PropertyName == "IsDisplayable")
                {
                    UpdateChildrenVisiblility();
                }
            });
        }

        /// <summary>
        /// The handler is attached to each object in the sequence through the shared helper.
        /// </summary>
        private static void ObservePropertyChanged(IEnumerable<object> objects, PropertyChangedEventHandler handler)
        {
            foreach (var obj in objects)
            {
                PropertyChangedEventHelper.Observe(obj, handler);
            }
        }

        private static void UnobservePropertyChanged(IEnumerable<object> objects, PropertyChangedEventHandler handler)
        {
            foreach (var obj in objects)
            {
                PropertyChangedEventHelper.Unobserve(obj, handler);
            }
        }
    }
}
