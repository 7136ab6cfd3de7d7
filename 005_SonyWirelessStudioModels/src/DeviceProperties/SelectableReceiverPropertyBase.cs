/*
 * Binds a selectable property to a receiver, holding its command interface and exposing its status
 * as ReceiverStatus. PropertyChanged events from the receiver's common status are filtered by a
 * virtual hook and handled inside UpdateAndRaiseAllProperties. The receiver's trait is resolved
 * from its device model.
 */
using System;
using System.ComponentModel;
using Sony.WirelessStudio.ModelInterfaces;

namespace Sony.WirelessStudio.Models.DeviceProperties
{
  internal abstract class SelectableReceiverPropertyBase<TValue> : SelectableDevicePropertyBase<TValue, IReceiverStatus>
  {
    public SelectableReceiverPropertyBase(IConfiguration configuration, IReceiverCommand receiverCommand, IReceiverStatus receiverStatus)
        : base(configuration, receiverStatus)
    {
      // The status argument is passed on to the base constructor; only the command is checked
      // here.
      if (receiverCommand == null)
      {
        throw new ArgumentNullException("receiverCommand");
      }
      this.ReceiverCommand = receiverCommand;
    }

    protected IReceiverCommand ReceiverCommand { get; private set; }
    protected IReceiverStatus ReceiverStatus
    {
      get { return this.DeviceStatus; }
    }
    protected IReceiverTrait ReceiverTrait { get;  set; }

    protected override void UpdateDeviceTrait()
    {
      // The trait is resolved through the service locator from the device model. Because of the
      // null-conditional call, ReceiverTrait is null when no provider is registered.
      ReceiverTrait = ServiceLocator.GetInstance<IReceiverTraitProvider>()?.Request(ReceiverStatus.DeviceModel);
    }
    
    protected override void StartObservingEvents()
    {
      base.StartObservingEvents();
      ObservePropertyChanged(this.ReceiverStatus.CommonStatus, this.ReceiverCommonStatus_PropertyChanged);
    }

    protected override void StopObservingEvents()
    {
      UnobservePropertyChanged(this.ReceiverStatus.CommonStatus, this.ReceiverCommonStatus_PropertyChanged);
      base.StopObservingEvents();
    }


    protected virtual bool ShouldHandleReceiverCommonStatusPropertyChanged(string propertyName) { return true; }
    protected virtual void OnReceiverCommonStatusPropertyChanged(string propertyName) { }

    private void ReceiverCommonStatus_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      if (!this.ShouldHandleReceiverCommonStatusPropertyChanged(e.PropertyName))
      {
        return;
      }
      this.UpdateAndRaiseAllProperties(() =>
      {
        this.OnReceiverCommonStatusPropertyChanged(e.PropertyName);
      });
    }
  }
}
