/*
 * Narrows a receiver-level selectable property to one receiver channel, whose status supplies the
 * channel index. On top of the receiver's common-status subscription, it observes three channel
 * status objects: RxStatus, RmStatus and Metadata. Each source has its own pair of virtual hooks,
 * a name filter and a reaction. The reaction runs inside UpdateAndRaiseAllProperties so that
 * resulting state changes are refreshed and announced together.
 */
using System;
using System.ComponentModel;
using Sony.WirelessStudio.ModelInterfaces;

namespace Sony.WirelessStudio.Models.DeviceProperties
{
  internal abstract class SelectableReceiverChannelPropertyBase<TValue> : SelectableReceiverPropertyBase<TValue>
  {
    public SelectableReceiverChannelPropertyBase(IConfiguration configuration, IReceiverCommand receiverCommand, IReceiverStatus receiverStatus, IReceiverChannelStatus receiverChannelStatus)
        : base(configuration, receiverCommand, receiverStatus)
    {
      // The receiver command is checked by the base constructor, so all three dependencies are
      // verified before use.
      if (receiverChannelStatus == null)
      {
        throw new ArgumentNullException("receiverChannelStatus");
      }
      this.ReceiverChannelStatus = receiverChannelStatus;
    }

    protected IReceiverChannelStatus ReceiverChannelStatus { get; private set; }
    protected int ReceiverChannelIndex
    {
      get { return this.ReceiverChannelStatus.ChannelIndex; }
    }

    protected override void StartObservingEvents()
    {
      base.StartObservingEvents();
      // The channel subscriptions come after the receiver-level ones from the base.
      ObservePropertyChanged(this.ReceiverChannelStatus.RxStatus, this.ReceiverChannelRxStatus_PropertyChanged);
      ObservePropertyChanged(this.ReceiverChannelStatus.RmStatus, this.ReceiverChannelRmStatus_PropertyChanged);
      ObservePropertyChanged(this.ReceiverChannelStatus.Metadata, this.ReceiverChannelMetadata_PropertyChanged);
    }

    protected override void StopObservingEvents()
    {
      // They are removed in the exact reverse order of StartObservingEvents, before the base
      // removes its own.
      UnobservePropertyChanged(this.ReceiverChannelStatus.Metadata, this.ReceiverChannelMetadata_PropertyChanged);
      UnobservePropertyChanged(this.ReceiverChannelStatus.RmStatus, this.ReceiverChannelRmStatus_PropertyChanged);
      UnobservePropertyChanged(this.ReceiverChannelStatus.RxStatus, this.ReceiverChannelRxStatus_PropertyChanged);
      base.StopObservingEvents();
    }

    protected virtual bool ShouldHandleReceiverChannelRxStatusPropertyChanged(string propertyName) { return true; }
    protected virtual void OnReceiverChannelRxStatusPropertyChanged(string propertyName) { }

    protected virtual bool ShouldHandleReceiverChannelRmStatusPropertyChanged(string propertyName) { return true; }
    protected virtual void OnReceiverChannelRmStatusPropertyChanged(string propertyName) { }

    protected virtual bool ShouldHandleReceiverChannelMetadataPropertyChanged(string propertyName) { return true; }
    protected virtual void OnReceiverChannelMetadataPropertyChanged(string propertyName) { }

    private void ReceiverChannelRxStatus_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      // Unless overridden, the filter passes every property name and the reaction is empty, so
      // each change still triggers a refresh pass with nothing dirtied.
      if (!this.ShouldHandleReceiverChannelRxStatusPropertyChanged(e.PropertyName))
      {
        return;
      }
      this.UpdateAndRaiseAllProperties(() =>
      {
        this.OnReceiverChannelRxStatusPropertyChanged(e.PropertyName);
      });
    }

    private void ReceiverChannelRmStatus_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      if (!this.ShouldHandleReceiverChannelRmStatusPropertyChanged(e.PropertyName))
      {
        return;
      }
      this.UpdateAndRaiseAllProperties(() =>
      {
        this.OnReceiverChannelRmStatusPropertyChanged(e.PropertyName);
      });
    }

    private void ReceiverChannelMetadata_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      if (!this.ShouldHandleReceiverChannelMetadataPropertyChanged(e.PropertyName))
      {
        return;
      }
      this.UpdateAndRaiseAllProperties(() =>
      {
        this.OnReceiverChannelMetadataPropertyChanged(e.PropertyName);
      });
    }

    /// <summary>
    /// Power-switch state lives in the receiver-wide common status and is looked up by this
    /// channel's index.
    /// </summary>
    protected bool IsPowerSwOn { get { return this.ReceiverStatus.CommonStatus.IsPowerSwOn(this.ReceiverChannelStatus.ChannelIndex); } }
  }
}
