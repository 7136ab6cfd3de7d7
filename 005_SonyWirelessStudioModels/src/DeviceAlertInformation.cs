/*
 * Keeps the active alerts of one device or channel and reports changes through DeviceAlertAdded
 * and DeviceAlertRemoved. TurnOn creates an alert of a type not yet present. If one is already
 * present, TurnOn sends a News message and cancels any pending removal. TurnOff does not remove at
 * once but starts a timer, and the alert is removed when it fires unless TurnOn arrives first;
 * Remove drops an alert immediately. Public operations and the timer callback all lock on the
 * instance, so the list and the pending set change under one lock.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Reflection;
using GalaSoft.MvvmLight;

using log4net;

using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.Models.Utilities;

namespace Sony.WirelessStudio.Models
{
  internal class DeviceAlertInformation : IDeviceAlertInformation, IDeviceAlertSource, ICleanup
  {
    private static readonly ILog Log = LogUtility.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

    public DeviceAlertInformation(IDeviceNameProperty deviceNameProperty, string channelDescription)
    {
      if (deviceNameProperty == null)
      {
        throw new ArgumentNullException("deviceNameProperty");
      }
      if (channelDescription == null)
      {
        throw new ArgumentNullException("channelDescription");
      }

      this.InternalDeviceAlerts = new List<IDeviceAlert>();
      this.TimerClient = new DeviceAlertTimer.TimerClient();
      // Alert types with a removal timer running; keeps at most one timer per type.
      this.DisablingAlertTypes = new HashSet<DeviceAlertType>();
      this.DeviceNameProperty = deviceNameProperty;
      this.ChannelDescription = channelDescription;
      // Delay passed to each removal timer started by StartDisabling.
      this.DisablingTimerInterval = 5000;

      this.TimerClient.Handler = DisablingTimer_Tick;
    }

    public void Cleanup()
    {
      lock (this)
      {
        this.TimerClient.Handler = null;
        this.TimerClient.Cleanup();
      }
    }

    public IEnumerable<IDeviceAlert> DeviceAlerts
    {
      get
      {
        lock (this)
        {
          // Returns a copy made under the lock, so callers can enumerate it while alerts are added
          // or removed.
          return new ReadOnlyCollection<IDeviceAlert>(this.InternalDeviceAlerts.ToArray());
        }
      }
    }

    private List<IDeviceAlert> InternalDeviceAlerts
    {
      get;
    }

    private DeviceAlertTimer.TimerClient TimerClient
    {
      get;
    }

    private ISet<DeviceAlertType> DisablingAlertTypes
    {
      get;
    }

    public event EventHandler<GenericEventArgs<IDeviceAlert>> DeviceAlertAdded;
    public event EventHandler<GenericEventArgs<IDeviceAlert>> DeviceAlertRemoved;

    public IDeviceNameProperty DeviceNameProperty
    {
      get;
    }

    public string ChannelDescription
    {
      get;
    }

    private int DisablingTimerInterval
    {
      get;
    }

    public void TurnOn(DeviceAlertType alertType)
    {
      lock (this)
      {
        var alert = this.FindAlert(alertType);

        if (alert != null)
        {
          News news;
          var dispName = this.DeviceNameProperty.DisplayName;
          // A null or empty channel description selects the News constructor without a channel
          // argument.
          if (string.IsNullOrEmpty(this.ChannelDescription))
            news = new News(DateTime.Now, alertType.ToDisplayName(), dispName);
          else
            news = new News(DateTime.Now, alertType.ToDisplayName(), dispName, this.ChannelDescription);

          Utilities.NewsMessenger.Default.Send(news);
          // A repeated TurnOn during a pending TurnOff keeps the existing alert and cancels its
          // scheduled removal.
          this.StopDisabling(alertType);
        }
        else
        {
          this.AddAlert(alertType);
        }
      }
    }

    public void TurnOff(DeviceAlertType alertType)
    {
      lock (this)
      {
        var alert = this.FindAlert(alertType);

        if (alert != null)
        {
          // A type already pending keeps its running timer, so a repeated TurnOff does not push
          // the removal later.
          this.StartDisabling(alertType);
        }
      }
    }

    public void Remove(DeviceAlertType alertType)
    {
      lock (this)
      {
        var alert = this.FindAlert(alertType);

        if (alert != null)
        {
          this.StopDisabling(alertType);
          this.RemoveAlert(alert);
        }
      }
    }

    private IDeviceAlert FindAlert(DeviceAlertType alertType)
    {
      return this.InternalDeviceAlerts.Find(x => x.Type == alertType);
    }

    private void AddAlert(DeviceAlertType alertType)
    {
      var alert = this.CreateDeviceAlert(alertType);

      this.InternalDeviceAlerts.Add(alert);
      this.DeviceAlertAdded?.Invoke(this, new GenericEventArgs<IDeviceAlert>(alert));
    }

    private bool RemoveAlert(IDeviceAlert deviceAlert)
    {
      var result = this.InternalDeviceAlerts.Remove(deviceAlert);

      // The event fires only when the alert was actually in the list.
      if (result == true)
      {
        this.DeviceAlertRemoved?.Invoke(this, new GenericEventArgs<IDeviceAlert>(deviceAlert));
      }

      return result;
    }

    /// <summary>
    /// Virtual; the default creates an alert stamped with the current time.
    /// </summary>
    protected virtual IDeviceAlert CreateDeviceAlert(DeviceAlertType alertType)
    {
      return new DeviceAlert(DateTime.Now, alertType);
    }

    private void StartDisabling(DeviceAlertType alertType)
    {
      if (this.DisablingAlertTypes.Contains(alertType) == true)
      {
        return;
      }

      this.TimerClient.AddTimer(alertType, this.DisablingTimerInterval);
      this.DisablingAlertTypes.Add(alertType);
    }

    private void StopDisabling(DeviceAlertType alertType)
    {
      if (this.DisablingAlertTypes.Contains(alertType) == false)
      {
        return;
      }

      this.TimerClient.RemoveTimer(alertType);
      this.DisablingAlertTypes.Remove(alertType);
    }

    private void DisablingTimer_Tick(object token)
    {
      lock (this)
      {
        // The token is the alert type passed to AddTimer in StartDisabling.
        var alertType = (DeviceAlertType)token;

        // Drops the timer even if the type is no longer marked pending, before StopDisabling
        // clears the mark.
        this.TimerClient.RemoveTimer(alertType);
        this.StopDisabling(alertType);

        var alert = this.FindAlert(alertType);

        // The alert may already be gone through Remove, in which case no event is raised.
        if (alert == null)
        {
          return;
        }

        this.RemoveAlert(alert);
      }
    }
  }
}
