using GalaSoft.MvvmLight;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.Toolkit;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace Sony.WirelessStudio.Models
{
    /// <summary>
    /// Provides a catalog which holds displayable receiver channels.
    /// </summary>
    internal class DisplayableReceiverChannelCatalog : Sony.WirelessStudio.ModelInterfaces.IReceiverChannelCatalog, ICleanup
    {
        #region Constructor
        /// <summary>
        /// Initializes a new instance of the DisplayableReceiverChannelCatalog class.
        /// </summary>
        /// <exception cref="InvalidOperationException">Any parameter is null.</exception>
        internal DisplayableReceiverChannelCatalog() : this(ServiceLocator.GetInstance<Sony.WirelessStudio.ModelInterfaces.IReceiverChannelCatalog>()) { }

        /// <summary>
        /// Initializes a new instance of the DisplayableReceiverChannelCatalog class.
        /// </summary>
        /// <param name="originalCatalog">The original catalog.</param>
        /// <exception cref="ArgumentNullException"><paramref name="originalCatalog"/> is null.</exception>
        internal DisplayableReceiverChannelCatalog(Sony.WirelessStudio.ModelInterfaces.IReceiverChannelCatalog originalCatalog)
        {
            if (originalCatalog == null)
            {
                throw new ArgumentNullException("originalCatalog");
            }
            
            this.OriginalCatalog = originalCatalog;
            // The lists must exist before Update runs, and Update runs before the subscription, so
            // the first fill raises no ReceiverChannelsChanged.
            this.OriginalReceiverChannels = new List<IReceiverChannel>();
            this.DisplayableReceiverChannels = new List<IReceiverChannel>();
            Update();
            this.OriginalCatalog.ReceiverChannelsChanged += OriginalCatalog_ReceiverChannelsChanged;
        }
        #endregion

        #region Private Properties
        /// <summary>
        /// Gets the device information catalog to monitor.
        /// </summary>
        private IReceiverChannelCatalog OriginalCatalog { get; }

        /// <summary>
        /// Gets the list of the original receiver channels.
        /// </summary>
        private List<IReceiverChannel> OriginalReceiverChannels { get; }

        /// <summary>
        /// Gets the list of the displayable receiver channels.
        /// </summary>
        private List<IReceiverChannel> DisplayableReceiverChannels { get; }
        #endregion

        #region ICleanup Members
        /// <summary>
        /// Removes all event handler on the receiver channel changed event.
        /// </summary>
        public void Cleanup()
        {
            lock(this)
            {
                // The catalog subscription and the per-channel property observers are removed.
                this.OriginalCatalog.ReceiverChannelsChanged -= OriginalCatalog_ReceiverChannelsChanged;
                ClearReceiverChannels();
            }
        }
        #endregion

        #region IReceiverChannelCatalog Members
        /// <summary>
        /// Gets the displayable receiver channels.
        /// </summary>
        public IReadOnlyCollection<Sony.WirelessStudio.ModelInterfaces.IReceiverChannel> ReceiverChannels
        {
            get
            {
                lock (this)
                {
                    // A copy is returned so callers can enumerate without holding the lock while
                    // the lists are rebuilt.
                    return this.DisplayableReceiverChannels.ToArray();
                }
            }
        }

        /// <summary>
        /// Indicates that the management of the receiver channels has changed.
        /// </summary>
        public event EventHandler ReceiverChannelsChanged;
        #endregion

        #region Private Methods
        /// <summary>
        /// Updates the information of the receiver channels.
        /// </summary>
        private void Update()
        {
            // Each rebuild first unobserves every old channel and then observes the current ones
            // again, so a channel is never observed twice.
            ClearReceiverChannels();
            foreach(var receiverChannel in OriginalCatalog.ReceiverChannels)
            {
                PropertyChangedEventHelper.Observe(receiverChannel, ReceiverChannel_PropertyChanged);
                this.OriginalReceiverChannels.Add(receiverChannel);
                // A channel is watched even when it is hidden, so a later IsDisplayable change can
                // make it visible.
                if (receiverChannel.IsDisplayable)
                {
                    this.DisplayableReceiverChannels.Add(receiverChannel);
                }
            }
        }

        /// <summary>
        /// Clears the receiver channel list. 
        /// </summary>
        private void ClearReceiverChannels()
        {
            // This must run before the lists are cleared, because after Clear the old channels can
            // no longer be unobserved.
            this.OriginalReceiverChannels.ForEach(receiverChannel => PropertyChangedEventHelper.Unobserve(receiverChannel, ReceiverChannel_PropertyChanged));
            this.OriginalReceiverChannels.Clear();
            this.DisplayableReceiverChannels.Clear();
        }

        /// <summary>
        /// Called when the management of the device information has changed.
        /// </summary>
        /// <param name="sender">The sender of the event.</param>
        /// <param name="e">An object that contains no event data.</param>
        private void OriginalCatalog_ReceiverChannelsChanged(object sender, EventArgs e)
        {
            lock (this)
            {
                Update();
            }
            // The event is raised outside the lock so handlers can read ReceiverChannels without
            // deadlocking.
            ReceiverChannelsChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Called when the property of a receiver channel has changed.
        /// </summary>
        /// <param name="sender">The sender of the event.</param>
        /// <param name="e">An object that contains the event data.</param>
        private void ReceiverChannel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Other property changes are ignored, but an IsDisplayable change rebuilds the whole
            // list rather than updating one entry.
            if(e.PropertyName != "IsDisplayable")
            {
                return;
            }

            lock (this)
            {
                Update();
            }
            ReceiverChannelsChanged?.Invoke(this, EventArgs.Empty);
        }
        #endregion
    }
}
