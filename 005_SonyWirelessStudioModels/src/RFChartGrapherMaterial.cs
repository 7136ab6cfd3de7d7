/*
 * Represents a live RF chart grapher material bound to one receiver channel. Setting
 * ReceiverChannel swaps the weak PropertyChanged subscription to the channel and passes the
 * channel on to the title, the Sampler and the Alerter. It also looks up the channel's
 * group-and-channel property, whose Value frequency is pushed to the engine at once and again
 * whenever it changes. IsDisplayable mirrors the channel's IsDisplayable flag. Cleanup detaches
 * from the channel property and the channel before cleaning up the Alerter, the Sampler and the
 * base material.
 */
using log4net;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.Models.Internal;
using Sony.WirelessStudio.Models.Utilities;
using Sony.WirelessStudio.Toolkit;
using System;
using System.ComponentModel;
using System.Reflection;

namespace Sony.WirelessStudio.Models
{
    /// <summary>
    /// RF Chart Grapher の資料
    /// </summary>
    internal class RFChartGrapherMaterial : RFChartMaterial
    {
        #region Internal Methods

        /// <summary>
        /// Uses the engine registered in ServiceLocator; the second constructor lets a caller
        /// supply an engine.
        /// </summary>
        internal RFChartGrapherMaterial(IRFChartGrapherCaptureStatus captureStatus)
            : this(captureStatus, ServiceLocator.GetInstance<IEngine>())
        {
        }

        internal RFChartGrapherMaterial(IRFChartGrapherCaptureStatus captureStatus, IEngine engine)
            : base(new RFChartGrapherMaterialTitle())
        {
            if (captureStatus == null)
            {
                throw new ArgumentNullException(nameof(captureStatus));
            }

            if (engine == null)
            {
                throw new ArgumentNullException(nameof(engine));
            }

            this.CaptureStatus = captureStatus;
            this.Engine = engine;

            // Sampler and Alerter work on the same content object; the Alerter needs it as
            // Internal.IRFChartContent, and the as-cast gives null when it is not one.
            this.Sampler = new RFChartSampler(this.Content);
            this.Alerter = new RFChartAlerter((this.Content as Internal.IRFChartContent), captureStatus);
        }
        #endregion

        #region Private Properties
        private IRFChartGrapherCaptureStatus CaptureStatus { get; }
        #endregion

        #region IRFChartMaterial Members

        /// <summary />
        private bool _isDisplayable = true;

        /// <summary />
        public override bool IsDisplayable
        {
            get
            {
                lock (this)
                {
                    return this._isDisplayable;
                }
            }
        }

        /// <summary />
        private void SetDisplayable(bool value)
        {
            // PropertyChanged is raised outside the lock, and only when the value really changed.
            bool shouldRaisePropertyChanged = false;
            lock (this)
            {
                if (this._isDisplayable != value)
                {
                    _isDisplayable = value;
                    shouldRaisePropertyChanged = true;
                }
            }

            if (shouldRaisePropertyChanged)
            {
                this.RaisePropertyChanged(nameof(this.IsDisplayable));
            }
        }

        /// <summary />
        private void UpdateDisplayable()
        {
            // With no channel the material counts as displayable, because the null case falls back
            // to true.
            this.SetDisplayable(this.ReceiverChannel?.IsDisplayable ?? true);
        }

        #endregion

        #region Private Properties

        /// <summary />
        private IEngine Engine { get; }

        #endregion

        #region ICleanup Members

        /// <summary />
        public override void Cleanup()
        {
            // ReceiverChannel の変更を監視している
            // ChannelProperty の変更を監視している
            // Alerter も GalaSoft.MvvmLight.ICleanup を実装している

            this.ChannelProperty = null;
            // Setting the channel to null unsubscribes from it and passes null to the title, the
            // Sampler and the Alerter before they are cleaned up.
            this.ReceiverChannel = null;
            this.Alerter.Cleanup();

            this.Sampler.Cleanup();

            base.Cleanup();
        }

        #endregion

        #region Private Fields

        /// <summary />
        private IReceiverChannel _receiverChannel;

        #endregion

        #region Internal Properties

        /// <summary />
        internal IReceiverChannel ReceiverChannel
        {
            get
            {
                lock (this)
                {
                    return this._receiverChannel;
                }
            }

            set
            {
                bool shouldUpdateDisplayable = false;
                lock (this)
                {
                    if (this._receiverChannel != value)
                    {
                        // The order inside the lock matters: the old channel is unobserved before
                        // the field changes and the new one is observed after it, so no handler
                        // stays attached to a replaced channel.
                        this.OnReceiverChannelChanging();
                        this._receiverChannel = value;
                        this.OnReceiverChannelChanged();

                        shouldUpdateDisplayable = true;
                    }
                }

                // UpdateDisplayable runs after the lock is released, since it may raise
                // PropertyChanged.
                if (shouldUpdateDisplayable)
                {
                    this.UpdateDisplayable();
                }
            }
        }

        #endregion

        #region Private Methods

        /// <summary />
        private void OnReceiverChannelChanging()
        {
            if (this._receiverChannel != null)
            {
                PropertyChangedEventHelper.UnobserveWeakly(this._receiverChannel, this.ReceiverChannel_PropertyChanged);
            }
        }

        /// <summary />
        private void OnReceiverChannelChanged()
        {
            if (this._receiverChannel != null)
            {
                PropertyChangedEventHelper.ObserveWeakly(this._receiverChannel, this.ReceiverChannel_PropertyChanged);
            }

            (this.Title as RFChartGrapherMaterialTitle).ReceiverChannel = this.ReceiverChannel;

            // Sampler and Alerter receive the same channel, so all three objects follow one
            // channel.
            this.Sampler.ReceiverChannel = this.ReceiverChannel;
            this.Alerter.ReceiverChannel = this.ReceiverChannel;

            // This runs last, once the field holds the new channel, because it reads
            // _receiverChannel.
            this.UpdateChannelProperty();
        }

        /// <summary />
        private void ReceiverChannel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only changes to the channel's IsDisplayable matter here; other property changes are
            // ignored.
            if (e.PropertyName == nameof(this.ReceiverChannel.IsDisplayable))
            {
                this.UpdateDisplayable();
            }
        }

        #endregion

        #region Private Fields

        /// <summary />
        private IDeviceProperty<IChannelPlanChannel> channelProperty;

        #endregion

        #region Private Properties

        /// <summary />
        private IDeviceProperty<IChannelPlanChannel> ChannelProperty
        {
            get
            {
                return this.channelProperty;
            }

            set
            {
                // On a change, the old property is unobserved, the new one is stored, its
                // frequency is sent to the engine, and only then is it observed.
                if (this.channelProperty != value)
                {
                    this.OnChannelPropertyChanging();
                    this.channelProperty = value;
                    this.OnChannelPropertyChanged();
                }
            }
        }

        /// <summary />
        private void OnChannelPropertyChanging()
        {
            PropertyChangedEventHelper.Unobserve(this.channelProperty, this.ChannelProperty_PropertyChanged);
        }

        /// <summary />
        private void OnChannelPropertyChanged()
        {
            this.SetFrequencyToEngine();
            PropertyChangedEventHelper.Observe(this.channelProperty, this.ChannelProperty_PropertyChanged);
        }

        /// <summary />
        private void UpdateChannelProperty()
        {
            // Gives null when there is no channel or its GroupAndChannel property is not an
            // IGroupAndChannelProperty, which ends the channel property subscription.
            var groupAndChannelProperty = this._receiverChannel?.GetProperty(RXPropertyIDs.GroupAndChannel)
                as IGroupAndChannelProperty;
            this.ChannelProperty = groupAndChannelProperty?.Channel;
        }

        /// <summary />
        private void ChannelProperty_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            lock (this)
            {
                // Only changes to Value carry a new frequency; the engine update runs under the
                // material's lock.
                if (e.PropertyName != nameof(this.ChannelProperty.Value))
                {
                    return;
                }

                this.SetFrequencyToEngine();
            }
        }

        #endregion

        #region Public Properties

        /// <summary />
        public RFChartSampler Sampler { get; }

        #endregion

        #region Internal Properties
        internal RFChartAlerter Alerter { get; }
        #endregion

        #region Protected Methods

        /// <summary />
        protected override void InternalClearContent()
        {
            // Clearing the content or the alerts first clears the Alerter, then lets the base
            // class clear its part.
            this.Alerter.Clear();

            base.InternalClearContent();
        }

        /// <summary />
        protected override void InternalClearAlerts()
        {
            this.Alerter.Clear();

            base.InternalClearAlerts();
        }

        #endregion

        #region Private Methods
        /// <summary />
        private void SetFrequencyToEngine()
        {
            // Does nothing unless a channel, its receiver and a channel property are all present;
            // the frequency comes from the current Value of the channel property.
            if (this.ReceiverChannel == null)
            {
                return;
            }

            var receiver = this.ReceiverChannel.Receiver;
            if (receiver == null)
            {
                return;
            }

            if (this.ChannelProperty == null)
            {
                return;
            }

            this.Engine.SetReceiveChannelFrequency(
                receiver.CoreDeviceHandle,
                this._receiverChannel.ChannelIndex,
                this.ChannelProperty.Value.Frequency
            );
        }

        #endregion

        #region Static Readonly Fields

        /// <summary />
        private static readonly ILog Log = LogUtility.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        #endregion
    }
}
