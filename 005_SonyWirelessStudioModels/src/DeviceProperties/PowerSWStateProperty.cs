/*
 * Tracks a receiver channel's power switch state as reported in the channel metadata, caching it
 * in a field paired with a Dirty/Default/Updated flag. Device status and metadata change events
 * mark either the no-data flag or the value dirty. UpdateDirtyProperties recomputes a dirty value,
 * CollectUpdatedPropertyNames reports "Value" while the flag is Updated, and
 * MakeUpdatedPropertiesDefault then clears that flag. While the channel counts as having no data,
 * the value is None instead of the metadata reading. The constructor leaves the flag Dirty, so
 * InitializeProperties computes the first value.
 */
using System.Collections.Generic;
using Sony.WirelessStudio.Models.Internal;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.Models.Utilities;
using Sony.WirelessStudio.Toolkit;
using IReceiverStatus = Sony.WirelessStudio.ModelInterfaces.IReceiverStatus;
using IReceiverChannelStatus = Sony.WirelessStudio.ModelInterfaces.IReceiverChannelStatus;

namespace Sony.WirelessStudio.Models.DeviceProperties
{
    #region Internal

    /// <summary>
    /// TransceiverSettingのPowerSWStateの状態を管理するクラスです。
    /// </summary>
    internal class PowerSWStateProperty : ReceiverChannelPropertyBase, IDeviceProperty<PowerSWState>
    {
        /// <summary>
        /// Cached result of GetValue. The interface getter reads it under the lock, and only
        /// UpdateValue replaces it, and only when the newly computed value differs.
        /// </summary>
        private PowerSWState value;

        /// <summary>
        /// PowerSWStatePropertyのインスタンスを生成します。
        /// </summary>
        /// <param name="configuration">Configuration。</param>
        /// <param name="receiverCommand">ReceiverCommand。</param>
        /// <param name="receiverStatus">ReceiverStatus。</param>
        /// <param name="receiverChannelStatus">ReceiverChannelStatus。</param>
        public PowerSWStateProperty(
            IConfiguration configuration,
            IReceiverCommand receiverCommand,
            IReceiverStatus receiverStatus,
            IReceiverChannelStatus receiverChannelStatus)
            : base(configuration, receiverCommand, receiverStatus, receiverChannelStatus)
        {
            // デフォルト値は不定。
            this.ValueState = ValueState.Dirty;
        }

        protected override void InitializeProperties()
        {
            base.InitializeProperties();
            this.UpdateValue();
            // Forced to Default even if UpdateValue just set Updated, so the first computed value
            // is not reported as a change.
            this.ValueState = ValueState.Default;
        }

        #region IDeviceProperty<PowerSWState> メンバ

        /// <summary>
        /// Returns the cached field without recomputing it. A value that is still Dirty becomes
        /// visible here only after UpdateDirtyProperties has run.
        /// </summary>
        PowerSWState IDeviceProperty<PowerSWState>.Value
        {
            get
            {
                lock (this)
                {
                    return this.value;
                }
            }
        }
        #endregion

        protected override void MakeIsNoDataDirtyWithoutLock()
        {
            base.MakeIsNoDataDirtyWithoutLock();
            // GetValue reads IsNoData, so whenever the no-data flag goes dirty the value must be
            // recomputed as well.
            this.MakeValueDirtyWithoutLock();
        }

        /// <summary>
        /// No data is reported only when online with a live receiver, and then only while the
        /// metadata is not synchronised or the remote-setting FlgVersion is Invalid. Offline, or
        /// with a dead receiver, the result is false, so GetValue falls through to the metadata
        /// value.
        /// </summary>
        protected override bool CheckNoData()
        {
            if (!this.DeviceStatus.OnlineMode)
            {
                return false;
            }

            if (!this.ReceiverStatus.Alive)
            {
                return false;
            }

            if (!this.ReceiverChannelStatus.Metadata.MetaSync)
            {
                return true;
            }

            if (this.ReceiverChannelStatus.Metadata.OtherRemoteSetting.FlgVersion == OtherRemoteSetting.FlgVersionType.Invalid)
            {
                return true;
            }

            return false;
        }

        #region Properties

        private PowerSWState Value
        {
            get
            {
                this.UpdateValue();
                return this.value;
            }
        }

        #endregion

        #region Optimized Property Access

        private ValueState ValueState
        {
            get;
            set;
        }

        #endregion

        #region Optimized Property Update

        private void MakeValueDirty()
        {
            lock (this)
            {
                this.MakeValueDirtyWithoutLock();
            }
        }

        private void MakeValueDirtyWithoutLock()
        {
            this.ValueState = ValueState.Dirty;
        }

        private void UpdateValue()
        {
            // NOTE： すでに正しい。
            if (this.ValueState != ValueState.Dirty)
            {
                return;
            }

            // Example: the field holds None, the metadata now says On and IsNoData is false, so
            // newValue is On; the field becomes On and the flag Updated. Had the field already
            // been On, the flag would simply return to Default.
            PowerSWState newValue = GetValue();
            if (this.value == newValue)
            {
                this.ValueState = ValueState.Default;
            }
            else
            {
                this.value = newValue;
                this.ValueState = ValueState.Updated;
            }
        }


        #endregion
       

        /// <summary>
        /// Returns None while IsNoData holds; otherwise it returns the channel metadata value.
        /// </summary>
        private PowerSWState GetValue()
        {
            if (this.IsNoData)
            {
                return PowerSWState.None;
            }

            return this.ReceiverChannelStatus.Metadata.PowerSWState;
        }

        #region OnlyIDeviceProperty

        protected override void UpdateDirtyProperties()
        {
            base.UpdateDirtyProperties();

            // Only a Dirty flag triggers a recompute; an Updated flag is kept until
            // MakeUpdatedPropertiesDefault, so the pending "Value" notice is not lost.
            if (this.ValueState == ValueState.Dirty)
            {
                this.UpdateValue();
            }
        }

        protected override void CollectUpdatedPropertyNames(
            ISet<string> updatedPropertyNames)
        {
            base.CollectUpdatedPropertyNames(updatedPropertyNames);

            // "Value" is reported once per detected change, because MakeUpdatedPropertiesDefault
            // moves Updated back to Default afterwards.
            if (this.ValueState == ValueState.Updated)
            {
                updatedPropertyNames.Add("Value");
            }
        }

        protected override void MakeUpdatedPropertiesDefault()
        {
            base.MakeUpdatedPropertiesDefault();

            if (this.ValueState == ValueState.Updated)
            {
                this.ValueState = ValueState.Default;
            }
        }
        #endregion

        #region OnlyParentClass

        #region IDeviceStatus

        protected override bool ShouldHandleDeviceStatusPropertyChanged(
            string propertyName)
        {
            return
                (propertyName == "RunningMode") ||
                (propertyName == "Alive");
        }

        protected override void OnDeviceStatusPropertyChanged(
            string propertyName)
        {
            switch (propertyName)
            {
                case "RunningMode":
                    this.MakeIsNoDataDirty();
                    break;
                case "Alive":
                    // Only a transition to alive dirties the no-data flag; going dead leaves it as
                    // last computed.
                    if (this.DeviceStatus.Alive)
                    {
                        this.MakeIsNoDataDirty();
                    }
                    break;
            }
        }

        #endregion

        #region ReceiverChannelMetadata

        protected override bool ShouldHandleReceiverChannelMetadataPropertyChanged(
            string propertyName)
        {
            return
                (propertyName == "MetaSync") ||
                (propertyName == "PowerSWState") ||
                (propertyName == "OtherRemoteSettingFlgVersion");
        }

        protected override void OnReceiverChannelMetadataPropertyChanged(
            string propertyName)
        {
            // MetaSync and the FlgVersion feed CheckNoData, so they dirty the no-data flag; a
            // PowerSWState change needs only the value recomputed.
            switch (propertyName)
            {
                case "MetaSync":
                    this.MakeIsNoDataDirty();
                    break;

                case "PowerSWState":
                    this.MakeValueDirty();
                    break;

                case "OtherRemoteSettingFlgVersion":
                    this.MakeIsNoDataDirty();
                    break;
            }
        }
        #endregion
        #endregion
    }
    #endregion
}
