/*
 * Ties a selectable property to a portable base unit, keeping its command interface and exposing
 * its status as PortableBaseUnitStatus. Once observation starts, each PropertyChanged on the
 * unit's common status passes a subclass filter by property name. It then runs the subclass
 * reaction inside UpdateAndRaiseAllProperties, so any dirtied state is recomputed and announced.
 */
using System;
using System.ComponentModel;
using Sony.WirelessStudio.ModelInterfaces;

namespace Sony.WirelessStudio.Models.DeviceProperties
{
  internal abstract class SelectablePortableBaseUnitPropertyBase<TValue> : SelectableDevicePropertyBase<TValue, IPortableBaseUnitStatus>
  {
    public SelectablePortableBaseUnitPropertyBase(IConfiguration configuration, IPortableBaseUnitCommand pbCommand, IPortableBaseUnitStatus pbStatus)
        : base(configuration, pbStatus)
    {
      if (pbCommand == null)
      {
        throw new ArgumentNullException("pbCommand");
      }
      this.PortableBaseUnitCommand = pbCommand;
    }

    protected IPortableBaseUnitCommand PortableBaseUnitCommand { get; private set; }
    protected IPortableBaseUnitStatus PortableBaseUnitStatus
    {
      get { return this.DeviceStatus; }
    }

    protected override void StartObservingEvents()
    {
      base.StartObservingEvents();
      // Subscription is added after the base's and removed before it, so teardown mirrors setup.
      ObservePropertyChanged(this.PortableBaseUnitStatus.CommonStatus, this.PortableBaseUnitCommonStatus_PropertyChanged);
    }

    protected override void StopObservingEvents()
    {
      UnobservePropertyChanged(this.PortableBaseUnitStatus.CommonStatus, this.PortableBaseUnitCommonStatus_PropertyChanged);
      base.StopObservingEvents();
    }


    protected virtual bool ShouldHandlePortableBaseUnitCommonStatusPropertyChanged(string propertyName) { return true; }
    protected virtual void OnPortableBaseUnitCommonStatusPropertyChanged(string propertyName) { }

    private void PortableBaseUnitCommonStatus_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      // The default filter accepts every property name, and the default reaction does nothing.
      if (!this.ShouldHandlePortableBaseUnitCommonStatusPropertyChanged(e.PropertyName))
      {
        return;
      }
      this.UpdateAndRaiseAllProperties(() =>
      {
        this.OnPortableBaseUnitCommonStatusPropertyChanged(e.PropertyName);
      });
    }
  }
}
