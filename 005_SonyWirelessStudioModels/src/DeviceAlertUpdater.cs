/*
 * Keeps an alert display in step with a device's alert status, limited to a fixed set of supported
 * alert types. The constructor subscribes to alert additions and removals and to property changes
 * on the device status and the configuration, then runs one full Update. Cleanup removes those
 * same four subscriptions. Update is the full rebuild. Outside Online mode it removes every
 * supported alert. While the device is not alive it changes nothing. Otherwise it turns each
 * supported type on or off from the alert status. Between rebuilds, the event handlers apply
 * single-alert changes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using GalaSoft.MvvmLight;
using Sony.WirelessStudio.Fundamental;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.Toolkit;

namespace Sony.WirelessStudio.Models
{
	internal class DeviceAlertUpdater : ICleanup
	{
		/// <summary>
		/// Takes the configuration from the service locator and passes everything on to the
		/// constructor that does the work.
		/// </summary>
		public DeviceAlertUpdater (IDeviceAlertStatus alertStatus,
									IDeviceAlertInformation alertInformation,
									IEnumerable<DeviceAlertType> supportedAlertTypes,
									IDeviceStatus deviceStatus)
			: this(alertStatus, alertInformation, supportedAlertTypes, deviceStatus, ServiceLocator.GetInstance<IConfiguration>())
		{
		}

		/// <summary>
		/// deviceStatus and configuration are read by the Update call at the end, so they must not
		/// be null either.
		/// </summary>
		public DeviceAlertUpdater (IDeviceAlertStatus alertStatus,
									IDeviceAlertInformation alertInformation,
									IEnumerable<DeviceAlertType> supportedAlertTypes,
									IDeviceStatus deviceStatus,
									IConfiguration configuration)
		{
			if (alertStatus == null) {
				throw new ArgumentNullException("alertStatus");
			}

			if (alertInformation == null) {
				throw new ArgumentNullException("alertInformation");
			}

			if (supportedAlertTypes == null) {
				throw new ArgumentNullException("supportedAlertTypes");
			}

			this.AlertStatus = alertStatus;
			this.AlertInformation = alertInformation;
			// Copies the caller's sequence into a list, so it is enumerated once and later changes
			// to it do not change which alerts this instance manages.
			this.SupportedAlertTypes = new List<DeviceAlertType>(supportedAlertTypes);
			this.DeviceStatus = deviceStatus;
			this.Configuration = configuration;

			// These four subscriptions pair with the four removals in Cleanup; a handler left
			// attached keeps this instance updating the display.
			this.AlertStatus.AlertAdded += this.AlertStatus_AlertAdded;
			this.AlertStatus.AlertRemoved += this.AlertStatus_AlertRemoved;
			PropertyChangedEventHelper.Observe(this.DeviceStatus, this.DeviceStatus_PropertyChanged);
			PropertyChangedEventHelper.Observe(this.Configuration, this.Configuration_PropertyChanged);

			// Brings the display up to date with the current state at once, without waiting for
			// the first event.
			this.Update();
		}

		///<summary>
		/// イベントの購読を解除する
		///</summary>
		public virtual void Cleanup()
		{
			this.AlertStatus.AlertAdded -= this.AlertStatus_AlertAdded;
			this.AlertStatus.AlertRemoved -= this.AlertStatus_AlertRemoved;
			PropertyChangedEventHelper.Unobserve(this.DeviceStatus, this.DeviceStatus_PropertyChanged);
			PropertyChangedEventHelper.Unobserve(this.Configuration, this.Configuration_PropertyChanged);
		}

		private IDeviceAlertStatus AlertStatus
		{
			get;
		}

		private IDeviceAlertInformation AlertInformation
		{
			get;
		}

		private List<DeviceAlertType> SupportedAlertTypes
		{
			get;
		}

		private IDeviceStatus DeviceStatus
		{
			get;
		}

		private IConfiguration Configuration
		{
			get;
		}

		private void Update ()
		{
			// Any mode other than Online, for example Offline, clears every supported alert,
			// CommunicationTimeout included.
			if (this.Configuration.RunningMode != RunningMode.Online) {
				foreach (DeviceAlertType type in this.SupportedAlertTypes) {
					this.AlertInformation.Remove(type);
				}

				return;
			}

			// While the device is not alive the alerts are left as they are, including any CommunicationTimeout
			// shown on disconnect.
			if (!this.DeviceStatus.Alive) {
				return;
			}

			// CommunicationTimeout is removed first because the loop below would otherwise only turn it on or off
			// based on the alert status.
			if (this.SupportedAlertTypes.Contains(DeviceAlertType.CommunicationTimeout)) {
				this.AlertInformation.Remove(DeviceAlertType.CommunicationTimeout);
			}

			foreach (DeviceAlertType type in this.SupportedAlertTypes) {
				this.UpdateAlert(type);
			}
		}

		/// <summary>
		/// Turns the alert on if the device's alert status contains the type and off otherwise;
		/// Update calls this only for supported types.
		/// </summary>
		private void UpdateAlert (DeviceAlertType alertType)
		{
			if (this.AlertStatus.Contains(alertType)) {
				this.AlertInformation.TurnOn(alertType);
			}
			else {
				this.AlertInformation.TurnOff(alertType);
			}
		}

		/// <summary>
		/// Unlike Update, this checks neither the running mode nor Alive, so a supported alert
		/// added while offline is still turned on.
		/// </summary>
		private void AlertStatus_AlertAdded (object sender, GenericEventArgs<DeviceAlertType> e)
		{
			DeviceAlertType alertType = e.Content;
			if (this.SupportedAlertTypes.Contains(alertType)) {
				this.AlertInformation.TurnOn(alertType);
			}
		}

		private void AlertStatus_AlertRemoved (object sender, GenericEventArgs<DeviceAlertType> e)
		{
			DeviceAlertType alertType = e.Content;
			if (this.SupportedAlertTypes.Contains(alertType)) {
				this.AlertInformation.TurnOff(alertType);
			}
		}

		private void DeviceStatus_PropertyChanged (object sender, PropertyChangedEventArgs e)
		{
			// Every case below dereferences status, so the sender must be an IDeviceStatus.
			IDeviceStatus status = sender as IDeviceStatus;

			switch (e.PropertyName) {
				// Becoming alive rebuilds the full display; losing the device clears all alerts
				// except CommunicationTimeout, which is shown instead.
				case "Alive": {
						if (status.Alive) {
							this.Update();
						}
						else {
							// In a mode that is neither Online nor Offline, losing the device
							// leaves the display unchanged.
							if (this.Configuration.RunningMode == RunningMode.Online || this.Configuration.RunningMode == RunningMode.Offline) {
								foreach (DeviceAlertType type in this.SupportedAlertTypes.Where(type => type != DeviceAlertType.CommunicationTimeout)) {
									this.AlertInformation.Remove(type);
								}

								if (this.SupportedAlertTypes.Contains(DeviceAlertType.CommunicationTimeout)) {
									this.AlertInformation.TurnOn(DeviceAlertType.CommunicationTimeout);
								}
							}
						}
						return;
					}
				case "IsRunningConnectTask": {
						// CommunicationTimeout is shown once a connect attempt finishes without the device coming
						// alive, unless the device is an auto-connect target; the cast assumes the
						// sender also implements the internal status interface.
						if (!status.IsRunningConnectTask && !status.Alive &&
							this.SupportedAlertTypes.Contains(DeviceAlertType.CommunicationTimeout) &&
							!(status as Internal.IDeviceStatus).IsAutoConnectTarget) {
							this.AlertInformation.TurnOn(DeviceAlertType.CommunicationTimeout);
						}
						return;
					}
			}
		}

		private void Configuration_PropertyChanged (object sender, PropertyChangedEventArgs e)
		{
			// Only RunningMode triggers a rebuild; changes to other configuration properties are
			// ignored.
			if (e.PropertyName == "RunningMode") {
				this.Update();
			}
		}
	}
}
