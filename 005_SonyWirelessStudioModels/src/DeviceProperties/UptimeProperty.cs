/*
 * Presents a receiver channel's reported uptime as a read-only device property.
 * UptimePropertyValueSource builds the value from the hour and minute fields in the channel
 * metadata. UptimeProperty decides whether the data counts as missing, in which case Zero is
 * shown. It listens to receiver status and channel metadata and recomputes that decision or the
 * value for the property names it cares about. Each recomputation runs inside
 * UpdateAndRaiseAllProperties.
 */
using System;
using System.ComponentModel;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.Models.DeviceProperties.Utilities.Ex;
using Sony.WirelessStudio.Models.Utilities;
using Sony.WirelessStudio.Toolkit;

namespace Sony.WirelessStudio.Models.DeviceProperties
{
  internal class UptimeProperty : StandardDevicePropertyBase<UptimeInfo>
  {

    /// <summary>
    /// The channel status is null-checked by the value source constructor in the base call, so both
    /// arguments are checked.
    /// </summary>
    internal UptimeProperty(IReceiverStatus receiverStatus, IReceiverChannelStatus receiverChannelStatus)
      : base(TXPropertyIDs.Time, new UptimePropertyValueSource(receiverChannelStatus))
    {
      if (receiverStatus == null)
      {
        throw new ArgumentNullException("receiverStatus");
      }
      this.ReceiverStatus = receiverStatus;
      this.ReceiverChannelStatus = receiverChannelStatus;
    }

    private IReceiverStatus ReceiverStatus { get; set; }
    private IReceiverChannelStatus ReceiverChannelStatus { get; set; }


    protected override void InternalInitialize()
    {
      base.InternalInitialize();
      // The no-data flag is computed before the value because GetValue depends on it. The dirty
      // marks are then cleared so the initial state is not announced as a change.
      this.UpdateNoData();
      this.UpdateValueIfNecessary();
      this.ClearPropertiesDirty();
      // Weak subscriptions do not keep this property alive; Cleanup removes them.
      this.ReceiverStatus.ObserveWeakly(this.ReceiverStatus_PropertyChanged);
      this.ReceiverChannelStatus.Metadata.ObserveWeakly(this.ReceiverChannelMetadata_PropertyChanged);      
    }
    public override void Cleanup()
    {
      this.ReceiverStatus.UnobserveWeakly(this.ReceiverStatus_PropertyChanged);
      this.ReceiverChannelStatus.Metadata.UnobserveWeakly(this.ReceiverChannelMetadata_PropertyChanged);
      base.Cleanup();
    }

    internal void ChangeLocalValue(UptimeInfo value)
    {
      this.UpdateAndRaiseAllProperties(() =>
      {
        this.Value = value;
      });
    }

    protected override bool CheckNoData()
    {
      // Offline means no data. When online, a receiver that is not alive counts as having data,
      // and a live one has data only while MetaSync is set. Example: online, alive, MetaSync false
      // gives true, so GetValue returns UptimeInfo.Zero.
      if (!this.ReceiverStatus.OnlineMode)
      {
        return true;
      }
      if (!this.ReceiverStatus.Alive)
      {
        return false;
      }
      if (this.ReceiverChannelStatus.Metadata.MetaSync)
      {
        return false;
      }
      return true;
    }
    protected override void OnNoDataChanged()
    {
      base.OnNoDataChanged();
      // A change in the no-data flag switches GetValue between Zero and the source value, so the
      // value is recomputed.
      this.UpdateValue();
    }

    protected override UptimeInfo GetValue()
    {
      if (this.IsNoData)
      {
        return UptimeInfo.Zero;
      }
      else
      {
        return this.ValueSource.GetValue();
      }
    }

    private void ReceiverStatus_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      switch (e.PropertyName)
      {
        case "RunningMode":
        case "Alive":
          this.UpdateAndRaiseAllProperties(() =>
          {
            switch (e.PropertyName)
            {
              case "RunningMode":
                this.UpdateNoData();
                break;
              case "Alive":
                // The no-data state is re-evaluated only when the receiver becomes alive, not when
                // it stops being alive.
                if (this.ReceiverStatus.Alive)
                {
                  this.UpdateNoData();
                }
                break;
            }
          });
          break; 
      }
    }

    private void ReceiverChannelMetadata_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      switch (e.PropertyName)
      {
        case "MetaSync":
        case "TimeHour":
        case "TimeMinutes":
        case "OtherRemoteSettingFlgVersion":
        case "BatteryDisplayMode":
          this.UpdateAndRaiseAllProperties(() =>
          {
            switch (e.PropertyName)
            {
              case "MetaSync":
                this.UpdateNoData();
                break;
              case "TimeHour":
              case "TimeMinutes":
              case "OtherRemoteSettingFlgVersion":
              case "BatteryDisplayMode":
                // These fields all feed UptimePropertyValueSource.GetValue, so only the value is
                // recomputed.
                this.UpdateValue();
                break;
            }
          });
          break; 
      }
    }
  }

  internal class UptimePropertyValueSource : IDevicePropertyValueSource<UptimeInfo>
  {
    internal UptimePropertyValueSource(IReceiverChannelStatus receiverChannelStatus)
    {
      if (receiverChannelStatus == null)
      {
        throw new ArgumentNullException("receiverChannelStatus");
      }
      this.ReceiverChannelStatus = receiverChannelStatus;
    }

    private IReceiverChannelStatus ReceiverChannelStatus { get; set; }

    public UptimeInfo GetValue()
    {
      // For setting flag Support2 or later with battery shown as percent, uptime is not reported
      // and Void is returned.
      if (ReceiverChannelStatus.Metadata.OtherRemoteSetting.FlgVersion >= OtherRemoteSetting.FlgVersionType.Support2 &&
        ReceiverChannelStatus.Metadata.BatteryDisplayMode == BatteryDisplayMode.Percent)
      {
        return UptimeInfo.Void;
      }

      return new UptimeInfo(
          this.ReceiverChannelStatus.Metadata.TimeHour,
          this.ReceiverChannelStatus.Metadata.TimeMinutes);
    }

    public UptimeInfo GetInvalidValue()
    {
      return UptimeInfo.Void;
    }

    /// <summary>
    /// All three write paths throw NotSupportedException, keeping the value read-only from this
    /// source.
    /// </summary>
    public CommonResult SetValue(UptimeInfo value)
    {
      throw new NotSupportedException();
    }

    public CommonResult SetLocalValue(UptimeInfo value)
    {
      throw new NotSupportedException();
    }

    public CommonResult SendValueToRemove(UptimeInfo value)
    {
      throw new NotSupportedException();
    }
  }
}
