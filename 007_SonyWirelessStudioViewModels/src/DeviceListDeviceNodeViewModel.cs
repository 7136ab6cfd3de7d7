/*
 * Base tree node for one device in the device list; it needs a non-null device, shows the device's
 * display name and keeps its icon and name current. Initialize subscribes to configuration, device
 * status and device name changes, and Cleanup removes those subscriptions, so the two calls must
 * be paired. Each handler reacts to a single property name and moves its work onto the UI thread.
 */
using System.ComponentModel;
using GalaSoft.MvvmLight.Threading;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.Toolkit;

namespace Sony.WirelessStudio.ViewModels
{
	public abstract class DeviceListDeviceNodeViewModel : DeviceListNodeViewModel
	{
		public DeviceListDeviceNodeViewModel(IDevice device, IChannelSelection channelSelection, IConfiguration configuration)
			: base(channelSelection, configuration)
		{
			if (device == null)
			{
				throw new System.ArgumentNullException("device");
			}

			this.Device = device;
		}

		private IDeviceNameProperty DeviceNameProperty { get; set; }

		public override string Name
		{
			get
			{
				// The property is null before Initialize, or when the device's name property is
				// not an IDeviceNameProperty.
				if (this.DeviceNameProperty == null)
				{
					return string.Empty;
				}

				return this.DeviceNameProperty.DisplayName;
			}
		}

		public override void Initialize()
		{
			base.Initialize();

			PropertyChangedEventHelper.Observe(this.Configuration, Configuration_PropertyChanged);
			PropertyChangedEventHelper.Observe(this.Device.DeviceStatus, DeviceStatus_PropertyChanged);

			UpdateIconImageUri();
			UpdateChildren();

			// The name property is fetched after the icon and children are updated, so Name stays
			// empty until this point.
			this.DeviceNameProperty = this.Device.GetProperty(DevicePropertyIDs.DeviceName) as IDeviceNameProperty;
			PropertyChangedEventHelper.Observe(this.DeviceNameProperty, DeviceNameProperty_PropertyChanged);
		}

		public override void Cleanup()
		{
			// Subscriptions are removed in reverse order of Initialize, with the base cleanup
			// last.
			PropertyChangedEventHelper.Unobserve(this.DeviceNameProperty, DeviceNameProperty_PropertyChanged);

			PropertyChangedEventHelper.Unobserve(this.Device.DeviceStatus, DeviceStatus_PropertyChanged);
			PropertyChangedEventHelper.Unobserve(this.Configuration, Configuration_PropertyChanged);

			base.Cleanup();
		}

		public override IDevice Device { get; }

		public override bool IsForDevice
		{
			get { return true; }
		}

		/// <summary>
		/// Does nothing at this level; a subclass may override it.
		/// </summary>
		protected override void UpdateChildren()
		{
		}

		protected bool IsConnected
		{
			get
			{
				// True only when the configuration is online and the device reports itself alive.
				return this.Configuration.OnlineMode && this.Device.DeviceStatus.Alive;
			}
		}

		private void DeviceStatus_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (e.PropertyName == "Alive")
			{
				DispatcherHelper.CheckBeginInvokeOnUI(() => UpdateIconImageUri());
			}
		}

		private void Configuration_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (e.PropertyName == "RunningMode")
			{
				DispatcherHelper.CheckBeginInvokeOnUI(() => UpdateIconImageUri());
			}
		}

		private void DeviceNameProperty_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (e.PropertyName == "DisplayName")
			{
				DispatcherHelper.CheckBeginInvokeOnUI(() => RaisePropertyChanged(() => Name));
			}
		}
	}
}
