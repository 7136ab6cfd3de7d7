namespace Sony.WirelessStudio.ViewModels
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using GalaSoft.MvvmLight.Threading;
    using Sony.WirelessStudio.ModelInterfaces;
    using Sony.WirelessStudio.Toolkit;
    using Sony.WirelessStudio.ViewModels.DataSources;

    /// <summary>
    /// Hands out one status source per receiver channel, shared by the status viewers and the property windows.
    /// When a device is removed, the sources of its channels are obsoleted: their holders are told and they are
    /// cleaned up.
    /// </summary>
    public class ReceiverChannelDataSourceManager : IReceiverChannelDataSourceProvider
    {
        private readonly Dictionary<IReceiverChannel, ReceiverChannelStatusSource> sources = new Dictionary<IReceiverChannel, ReceiverChannelStatusSource>();

        public ReceiverChannelDataSourceManager()
            : this(Context.Instance.ModelLocator.GetInstance<IDeviceRepository>(), Context.Instance.ModelLocator.GetInstance<IConfiguration>())
        {
        }

        public ReceiverChannelDataSourceManager(IDeviceRepository deviceRepository, IConfiguration configuration)
        {
            this.Configuration = configuration;
            deviceRepository.DeviceRemoved += this.DeviceRepository_DeviceRemoved;
        }

        public event EventHandler<ReceiverChannelDataSourceObsoletedEventArgs> DataSourceObsoleted;

        private IConfiguration Configuration { get; }

        public ReceiverChannelStatusSource Request(IReceiverChannel receiverChannel)
        {
            if (receiverChannel == null)
            {
                return null;
            }

            lock (this.sources)
            {
                ReceiverChannelStatusSource source;
                if (!this.sources.TryGetValue(receiverChannel, out source))
                {
                    source = new ReceiverChannelStatusSource(this.Configuration) { ReceiverChannel = receiverChannel };
                    this.sources.Add(receiverChannel, source);
                }

                return source;
            }
        }

        private void DeviceRepository_DeviceRemoved(object sender, DeviceRelatedEventArgs e)
        {
            List<ReceiverChannelStatusSource> obsoleted;
            lock (this.sources)
            {
                // The removed device may be the receiver itself or a unit that holds it.
                var channels = this.sources.Keys
                    .Where(x => x.Receiver != null && TreeNodeUtility.Find<IDevice>(e.Device, true, d => d == x.Receiver).Any())
                    .ToList();
                obsoleted = channels.Select(x => this.sources[x]).ToList();
                channels.ForEach(x => this.sources.Remove(x));
            }

            if (obsoleted.Count == 0)
            {
                return;
            }

            DispatcherHelper.CheckBeginInvokeOnUI(() =>
            {
                foreach (var source in obsoleted)
                {
                    this.DataSourceObsoleted?.Invoke(this, new ReceiverChannelDataSourceObsoletedEventArgs(source));
                    source.Cleanup();
                }
            });
        }
    }

    /// <summary>
    /// Tells the holders of Content to let go of it.
    /// </summary>
    public class ReceiverChannelDataSourceObsoletedEventArgs : EventArgs
    {
        public ReceiverChannelDataSourceObsoletedEventArgs(ReceiverChannelStatusSource content)
        {
            this.Content = content;
        }

        public ReceiverChannelStatusSource Content { get; }
    }
}
