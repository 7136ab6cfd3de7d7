/*
 * Collects RF chart alerts from a receiver channel's alert status, from the receiver's device
 * alert information and from callers, and places each one in the chart content once its time falls
 * inside the content's sample range. Setting ReceiverChannel cascades through DeviceAlertStatus
 * and Receiver, moving event subscriptions from the old objects to the new ones, and Cleanup
 * relies on that cascade by setting the channel to null. Alerts whose time is not yet covered wait
 * in a pending list and are retried each time the content reports a new sample, which is also when
 * stale alerts are dropped and data-loss alerts are raised. Device alert events are ignored while
 * capture is not active.
 */
namespace Sony.WirelessStudio.Models
{
    using System;
    using System.Collections.Generic;
    using Sony.WirelessStudio.Models.Constants;
    using Sony.WirelessStudio.Models.Internal;
    using Sony.WirelessStudio.ModelInterfaces;
    using IRFChartAlert = Sony.WirelessStudio.ModelInterfaces.IRFChartAlert;
    using IRFChartContent = Sony.WirelessStudio.Models.Internal.IRFChartContent;
    using IReceiver = Sony.WirelessStudio.ModelInterfaces.IReceiver;

    internal class RFChartAlerter : IRFChartAlerter
    {
        private IReceiverChannel receiverChannel;
        private IReceiver receiver;
        /// <summary>
        /// Only assigned through the DeviceAlertStatus property, so its AlertAdded subscription
        /// always follows the current value.
        /// </summary>
        private IDeviceAlertStatus deviceAlertStatus;

        #region Constructors

        internal RFChartAlerter(IRFChartContent content, IRFChartGrapherCaptureStatus captureStatus)
        {
            if (content == null) throw new ArgumentNullException(nameof(content));
            if (captureStatus == null) throw new ArgumentNullException(nameof(captureStatus));

            this.Content = content;
            // Alerts holds every accepted alert, placed or not; AlertsNotExistInContext is the
            // subset still waiting for the content to cover its time.
            this.Alerts = new List<IRFChartAlert>();
            this.AlertsNotExistInContext = new List<IRFChartAlert>();
            this.CaptureStatus = captureStatus;
            this.DummyAlertCount = 0;

            this.Content.SampleAdded += this.Content_SampleAdded;
            this.Content.SamplesCleared += this.Content_SamplesCleared;

            var developerConfiguration = ServiceLocator.GetInstance<IDeveloperConfiguration>();
            // Dummy alerts are configured only when the developer configuration is enabled;
            // otherwise the count stays 0 and AddDummyAlertsIfNeeded does nothing.
            if (developerConfiguration.IsEnabled)
            {
                this.DummyAlertCount = developerConfiguration.GetInt("RFChartGrapher", "DummyAlertCount", 0);
            }
        }

        #endregion Constructors

        private IRFChartContent Content { get; }
        private List<IRFChartAlert> Alerts { get; }
        private List<IRFChartAlert> AlertsNotExistInContext { get; }
        private IRFChartGrapherCaptureStatus CaptureStatus { get; }

        #region Cleanup

        public void Cleanup()
        {
            // Setting the channel to null runs the change cascade, which detaches the AlertAdded
            // and DeviceAlertAdded handlers from the previous status and receiver before the
            // content handlers are removed.
            this.ReceiverChannel = null;

            this.Content.SampleAdded -= this.Content_SampleAdded;
            this.Content.SamplesCleared -= this.Content_SamplesCleared;
        }

        #endregion Cleanup

        public IReceiverChannel ReceiverChannel
        {
            get
            {
                lock (this)
                {
                    return this.receiverChannel;
                }
            }
            set
            {
                // The lock is held across the whole cascade; the nested lock in the Receiver
                // setter is re-entered on the same thread, since Monitor locks are reentrant.
                lock (this)
                {
                    if (this.receiverChannel != value)
                    {
                        this.This_ReceiverChannelChanging();
                        this.receiverChannel = value;
                        this.This_ReceiverChannelChanged();
                    }
                }
            }
        }
        private void This_ReceiverChannelChanging()
        {
        }
        private void This_ReceiverChannelChanged()
        {
            // Status is updated before Receiver; either becomes null when the new channel, its
            // status or its receiver is null, which also unsubscribes from the old one.
            this.DeviceAlertStatus = this.receiverChannel?.Status?.AlertStatus;

            this.Receiver = this.receiverChannel?.Receiver;
        }

        public IReceiver Receiver
        {
            get
            {
                lock (this)
                {
                    return this.receiver;
                }
            }
            set
            {
                lock (this)
                {
                    if (this.receiver != value)
                    {
                        this.This_ReceiverChanging();
                        this.receiver = value;
                        this.This_ReceiverChanged();
                    }
                }
            }
        }
        private void This_ReceiverChanging()
        {
            // Unsubscribes from the receiver about to be replaced, so its alerts stop reaching
            // this alerter.
            var deviceAlertSource = (this.receiver as IDeviceAlertInformationProvider)?.AlertInformation;
            if (deviceAlertSource != null)
            {
                deviceAlertSource.DeviceAlertAdded -= this.DeviceAlertSource_DeviceAlertAdded;
            }
        }
        private void This_ReceiverChanged()
        {
            var deviceAlertSource = (this.receiver as IDeviceAlertInformationProvider)?.AlertInformation;
            if (deviceAlertSource != null)
            {
                deviceAlertSource.DeviceAlertAdded += this.DeviceAlertSource_DeviceAlertAdded;
            }
        }

        /// <summary>
        /// Has no lock of its own; it is only set from the ReceiverChannel cascade, which already
        /// holds the instance lock.
        /// </summary>
        private IDeviceAlertStatus DeviceAlertStatus
        {
            get
            {
                return this.deviceAlertStatus;
            }
            set
            {
                if (this.deviceAlertStatus != value)
                {
                    this.This_DeviceAlertStatusChanging();
                    this.deviceAlertStatus = value;
                    this.This_DeviceAlertStatusChanged();
                }
            }
        }
        private void This_DeviceAlertStatusChanging()
        {
            if (this.deviceAlertStatus != null)
            {
                this.deviceAlertStatus.AlertAdded -= this.DeviceAlertStatus_AlertAdded;
            }
        }
        private void This_DeviceAlertStatusChanged()
        {
            if (this.deviceAlertStatus != null)
            {
                this.deviceAlertStatus.AlertAdded += this.DeviceAlertStatus_AlertAdded;
            }
        }

        /// <summary>
        /// Status alerts of any mapped type become chart alerts stamped with the current time and
        /// the device type's display name; types without a mapping are dropped.
        /// </summary>
        private void DeviceAlertStatus_AlertAdded(object sender, GenericEventArgs<DeviceAlertType> e)
        {
            // While no capture is active, device alerts are discarded rather than queued.
            if (!this.CaptureStatus.Active)
            {
                return;
            }

            lock (this)
            {
                var alert = CreateAlertIfNecessary(e.Content);
                if (alert != null)
                {
                    this.AddAlert(alert);
                }
            }
        }


        private void DeviceAlertSource_DeviceAlertAdded(object sender, GenericEventArgs<IDeviceAlert> e)
        {
            if (!this.CaptureStatus.Active)
            {
                return;
            }

            // From this source only communication-timeout alerts are taken; other types are
            // ignored here.
            if (e.Content.Type != DeviceAlertType.CommunicationTimeout)  // Is communication timeout alert?
            {
                return;
            }

            lock (this)
            {
                var alert = CreateAlertIfNecessary(e.Content.Type);
                if (alert != null)
                {
                    this.AddAlert(alert);
                }
            }
        }

        /// <summary>
        /// Unlike device-driven alerts, the caller chooses the time and the description comes from
        /// the chart alert type; the alert still goes through the cap and the pending logic.
        /// </summary>
        public void AddAlert(RFChartAlertType alertType, DateTime dateTime)
        {
            lock (this)
            {
                this.AddAlert(CreateAlert(alertType, dateTime, alertType.ToDescription()));
            }
        }

        /// <summary>
        /// Empties only the alerter's own lists; alerts already placed in the content stay there.
        /// </summary>
        public void Clear()
        {
            lock (this)
            {
                this.Alerts.Clear();
                this.AlertsNotExistInContext.Clear();
            }
        }

        #region Alert management

        /// <summary>
        /// The cap counts every accepted alert, pending ones included; once MaxNumberOfAlerts is
        /// reached further alerts are silently dropped until RemoveUnnecessaryAlerts or Clear frees
        /// room.
        /// </summary>
        private void AddAlert(IRFChartAlert alert)
        {
            if (this.Alerts.Count >= RFChartConstants.MaxNumberOfAlerts) return;

            this.Alerts.Add(alert);

            // An alert outside the current sample range is kept pending instead of being placed.
            if (!this.AddAlertToContentIfNecessary(alert))
            {
                this.AlertsNotExistInContext.Add(alert);
            }
        }
        private bool AddAlertToContentIfNecessary(IRFChartAlert alert)
        {
            if (this.DateTimeIsValid(alert.DateTime))
            {
                this.Content.AddAlert(alert);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Retries every pending alert; those now inside the sample range are placed in the content
        /// and removed from the pending list in a second loop, because changing a List&lt;T&gt;
        /// while enumerating it with foreach throws.
        /// </summary>
        private void AddAlertsToContentIfNecessary()
        {
            var addedAlerts = new List<IRFChartAlert>();   // [!] to preserve chronological order

            foreach (var alert in this.AlertsNotExistInContext)
            {
                if (this.AddAlertToContentIfNecessary(alert))
                {
                    addedAlerts.Add(alert);
                }
            }

            foreach (var alert in addedAlerts)
            {
                this.AlertsNotExistInContext.Remove(alert);
            }
        }

        /// <summary>
        /// List.Remove does nothing for an alert not in the list, so both placed and pending alerts
        /// can be passed here.
        /// </summary>
        private void RemoveAlert(IRFChartAlert alert)
        {
            this.Alerts.Remove(alert);
            this.AlertsNotExistInContext.Remove(alert);
            this.RemoveAlertFromContentIfNecessary(alert);
        }
        private bool RemoveAlertFromContentIfNecessary(IRFChartAlert alert)
        {
            return this.Content.RemoveAlert(alert);
        }

        #endregion Alert management
                
        #region Helper methods

        /// <summary>
        /// Returns null for device alert types with no chart counterpart; otherwise the alert gets
        /// the current time.
        /// </summary>
        private static Internal.IRFChartAlert CreateAlertIfNecessary(DeviceAlertType deviceAlertType)
        {
            var alertType = GetAlertTypeFromDeviceAlertType(deviceAlertType);
            if (alertType == null)
            {
                return null;
            }
            return CreateAlert(alertType.Value, deviceAlertType.ToDisplayName());
        }
        /// <summary>
        /// Only four device alert types map to chart alert types; every other value yields null and
        /// the alert is not created.
        /// </summary>
        private static RFChartAlertType? GetAlertTypeFromDeviceAlertType(DeviceAlertType deviceAlertType)
        {
            switch (deviceAlertType)
            {
                case DeviceAlertType.CommunicationTimeout:
                    return RFChartAlertType.CommunicationTimeout;
                case DeviceAlertType.RFLow:
                    return RFChartAlertType.RFLow;
                case DeviceAlertType.QLLow:
                    return RFChartAlertType.QLLow;
                case DeviceAlertType.RFOver:
                    return RFChartAlertType.RFOver;
            }
            return null;  // [!] Don not support.
        }
        private static Internal.IRFChartAlert CreateAlert(RFChartAlertType alertType, DateTime dateTime, string description)
        {
            return new RFChartAlert(alertType, dateTime, description);
        }
        private static Internal.IRFChartAlert CreateAlert(RFChartAlertType alertType, string description)
        {
            return CreateAlert(alertType, DateTime.Now, description);
        }

        #endregion Helper methods

        #region Content events

        /// <summary>
        /// Drops every alert dated before the content's first sample time; when the content has no
        /// first sample time, every alert counts as out of range. Matches are collected first and
        /// removed afterwards, since RemoveAlert changes Alerts, which is being enumerated.
        /// </summary>
        private void RemoveUnnecessaryAlerts()
        {
            List<IRFChartAlert> removedAlerts = null;

            foreach (var alert in this.Alerts)
            {
                if (!this.DateTimeIsAfterFirstSampleTime(alert.DateTime))
                {
                    if (removedAlerts == null)
                    {
                        removedAlerts = new List<IRFChartAlert>();
                    }
                    removedAlerts.Add(alert);
                }
            }

            if (removedAlerts != null)
            {
                foreach (var alert in removedAlerts)
                {
                    this.RemoveAlert(alert);
                }
            }
        }

        /// <summary>
        /// Order matters: stale alerts are removed first so they free room under the alert cap,
        /// then the new sample is checked for a data-loss edge, and last the pending alerts are
        /// retried against the range that now includes the new sample, which may also place the
        /// data-loss alert just added.
        /// </summary>
        private void Content_SampleAdded(object sender, RFChartSampleAddedEventArgs e)
        {
            lock (this)
            {
                this.RemoveUnnecessaryAlerts();

                this.CheckAcquiringDataFailedAndAddAlert(e.Index);

                this.AddAlertsToContentIfNecessary();
            }
        }

        /// <summary>
        /// Only the content's alerts are cleared; Alerts and the pending list keep their entries.
        /// </summary>
        private void Content_SamplesCleared(object sender, EventArgs e)
        {
            lock (this)
            {
                this.Content.ClearAlerts();
            }
        }

        #endregion Content events

        /// <summary>
        /// A time is inside the content when first sample time &lt;= time &lt;= first sample time
        /// plus the span of NumberOfSamples samples, both ends inclusive. Without a first sample
        /// time nothing is inside, so every new alert stays pending.
        /// </summary>
        private bool DateTimeIsValid(DateTime dateTime)
        {
            var firstSampleTime = this.Content.FirstSampleTime;
            if (firstSampleTime == null) return false;  // [!]

            if (dateTime < firstSampleTime.Value.DateTime) return false;

            var numberOfSamples = Content.NumberOfSamples;
            var timeSpan = new RFChartTimeSpan(numberOfSamples);
            var lastSapleTime = firstSampleTime.Value + timeSpan;
            if (lastSapleTime.DateTime < dateTime) return false;

            return true;
        }

        /// <summary>
        /// Checks only the lower bound of DateTimeIsValid, so alerts beyond the last sample survive
        /// and can still be placed by later samples.
        /// </summary>
        private bool DateTimeIsAfterFirstSampleTime(DateTime dateTime)
        {
            var firstSampleTime = this.Content.FirstSampleTime;
            if (firstSampleTime == null) return false;  // [!]

            if (dateTime < firstSampleTime.Value.DateTime) return false;

            return true;
        }

        /// <summary>
        /// The failure alert is stamped with the capture's end time rather than the sample's time,
        /// and is created without a description.
        /// </summary>
        private void CheckAcquiringDataFailedAndAddAlert(int addedSampleIndex)
        {
            if (this.CheckAcquiringDataFailed(addedSampleIndex))
            {
                var endTime = this.CaptureStatus.EndTime;
                this.AddAlert(new RFChartAlert(RFChartAlertType.AcquiringDataFailed, endTime.DateTime));
            }
        }

        /// <summary>
        /// True only on the edge from received to not received: with samples enabled, enabled,
        /// disabled, index 2 yields true, but a further disabled sample at index 3 yields false
        /// because its predecessor is disabled, so one run of missing data raises one alert. For
        /// index 0 there is no predecessor and the receiver channel's state decides. A sample that
        /// cannot be fetched yields false.
        /// </summary>
        private bool CheckAcquiringDataFailed(int addedSampleIndex)
        {
            // Latest data is no received.
            var latestSample = this.Content.TryToGetSampleAt(addedSampleIndex);
            if (latestSample == null) return false;  // [!]
            if (latestSample.Value.IsEnabled) return false;

            // Previous data is received.
            var previousIndex = addedSampleIndex - 1;
            if (previousIndex < 0)
            {
                return !this.IsReceiverChannelAvailable();
            }
            else
            {
                var previousSample = this.Content.TryToGetSampleAt(previousIndex);
                if (previousSample == null) return false;  // [!]
                return previousSample.Value.IsEnabled;
            }
        }

        /// <summary>
        /// Available only when the receiver is alive and the power switch for this channel index is
        /// on; a missing channel, receiver, status or common status, or any value other than true,
        /// means unavailable.
        /// </summary>
        private bool IsReceiverChannelAvailable()
        {
            var retVal = false;

            var receiver = this.ReceiverChannel?.Receiver;
            var receiverCommonStatus = this.ReceiverChannel?.Receiver?.Status?.CommonStatus;

            if ((receiver != null) && (receiverCommonStatus != null))
            {
                if (receiver.Alive == true && receiverCommonStatus.IsPowerSwOn(this.ReceiverChannel.ChannelIndex) == true)
                {
                    retVal = true;
                }
            }

            return retVal;
        }

        #region Dummy alert

        private int DummyAlertCount { get; }

        /// <summary>
        /// Adds RFLow alerts at consecutive sample times from the first sample on, clamping the
        /// count to the number of samples and to MaxNumberOfAlerts: with DummyAlertCount 10 and 4
        /// samples, four alerts land on the first four sample times. Each goes through the public
        /// AddAlert, so the cap and pending rules still apply.
        /// </summary>
        public void AddDummyAlertsIfNeeded()
        {
            if (this.DummyAlertCount <= 0) return;

            var dummyAlertCount = DummyAlertCount;

            var numberOfSamples = this.Content.NumberOfSamples;
            if (numberOfSamples < dummyAlertCount)
            {
                dummyAlertCount = numberOfSamples;
            }

            if (RFChartConstants.MaxNumberOfAlerts < dummyAlertCount)
            {
                dummyAlertCount = RFChartConstants.MaxNumberOfAlerts;
            }

            var firstSampleTime = this.Content.FirstSampleTime;
            if (firstSampleTime == null) return;  // [!]

            var currentSampleTime = firstSampleTime.Value;
            for (int i = 0; i < dummyAlertCount; i++)
            {
                this.AddAlert(RFChartAlertType.RFLow, currentSampleTime.DateTime);
                currentSampleTime = currentSampleTime.NextTime();
            }
        }

        #endregion Dummy alert
    }
}
