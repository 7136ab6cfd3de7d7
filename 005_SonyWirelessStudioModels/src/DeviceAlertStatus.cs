/*
 * Holds a locked set of alert types and raises AlertAdded or AlertRemoved only when Add or Remove
 * actually changes the set; duplicates and absent types return false with no event.
 */
using System;
using System.Collections.Generic;

using Sony.WirelessStudio.ModelInterfaces;

namespace Sony.WirelessStudio.Models
{
  internal class DeviceAlertStatus : IDeviceAlertStatus
  {
    public DeviceAlertStatus()
    {
      this.AlertTypes = new HashSet<DeviceAlertType>();
    }

    private HashSet<DeviceAlertType> AlertTypes
    {
      get;
    }

    public event EventHandler<GenericEventArgs<DeviceAlertType>> AlertAdded;
    public event EventHandler<GenericEventArgs<DeviceAlertType>> AlertRemoved;

    public bool Contains(DeviceAlertType alertType)
    {
      lock (this)
      {
        return this.AlertTypes.Contains(alertType);
      }
    }

    public bool Add(DeviceAlertType alertType)
    {
      var result = false;

      lock (this)
      {
        result = this.AlertTypes.Add(alertType);
      }

      // The event is raised after the lock is released, so handlers run without holding it.
      if (result == true)
      {
        this.AlertAdded?.Invoke(this, new GenericEventArgs<DeviceAlertType>(alertType));
      }

      return result;
    }

    public bool Remove(DeviceAlertType alertType)
    {
      var result = false;

      lock (this)
      {
        result = this.AlertTypes.Remove(alertType);
      }

      if (result == true)
      {
        this.AlertRemoved?.Invoke(this, new GenericEventArgs<DeviceAlertType>(alertType));
      }

      return result;
    }
  }
}
