/*
 * Mirrors device alerts into a shared alert catalog. The constructor subscribes to repository
 * events and registers the application-level alert information. When a root device is added or a
 * device is replaced, the updater registers each device's own alert information, plus that of its
 * receiver channels or charger slots, copies the current alerts into the catalog and hooks the add
 * and remove events so later changes follow. Removing a device unhooks the same sources and
 * deletes their catalog items, matched by reference to the alert object.
 */
using System;
using System.Collections.Generic;
using GalaSoft.MvvmLight;

using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.Toolkit;

namespace Sony.WirelessStudio.Models
{
  internal class DeviceAlertCatalogUpdater : ICleanup
  {
    public DeviceAlertCatalogUpdater(IDeviceAlertCatalog deviceAlertCatalog, IDeviceRepository deviceRepository)
    {
      if (deviceAlertCatalog == null)
      {
        throw new ArgumentNullException("deviceAlertCatalog");
      }
      if (deviceRepository == null)
      {
        throw new ArgumentNullException("deviceRepository");
      }

      this.DeviceAlertCatalog = deviceAlertCatalog;
      this.DeviceRepository = deviceRepository;

      // Holds every alert source this instance is subscribed to; Cleanup walks it to detach
      // handlers, so each registration must be added here.
      this.AlertInformations = new List<IDeviceAlertInformation>();

      this.DeviceRepository.RootDeviceAdded += DeviceRepository_RootDeviceAdded;
      this.DeviceRepository.DeviceRemoved += DeviceRepository_DeviceRemoved;
      this.DeviceRepository.DeviceReplaced += DeviceRepository_DeviceReplaced;

      // The app-level provider goes through the same registration as a device, so its alerts
      // appear in the catalog alongside device alerts.
      this.TryToAddAlertInformation(ServiceLocator.GetInstance<IAppAlertInformationProvider>().AlertInformation);
    }

    private IDeviceAlertCatalog DeviceAlertCatalog
    {
      get;
    }

    private IDeviceRepository DeviceRepository
    {
      get;
    }

    private List<IDeviceAlertInformation> AlertInformations
    {
      get;
    }

    /// <summary>
    /// Detaches from every registered source and from the repository; items already placed in the
    /// catalog are left there.
    /// </summary>
    public void Cleanup()
    {
      foreach (var alertSource in this.AlertInformations)
      {
        alertSource.DeviceAlertAdded -= DeviceAlertSource_DeviceAlertAdded;
        alertSource.DeviceAlertRemoved -= DeviceAlertSource_DeviceAlertRemoved;
      }

      this.DeviceRepository.RootDeviceAdded -= DeviceRepository_RootDeviceAdded;
      this.DeviceRepository.DeviceRemoved -= DeviceRepository_DeviceRemoved;
      this.DeviceRepository.DeviceReplaced -= DeviceRepository_DeviceReplaced;
    }

    /// <summary>
    /// Null is ignored, so callers can pass the result of an 'as' cast directly. The updater
    /// subscribes first, then copies the alerts present now, each wrapped with the source's device
    /// name property and channel description.
    /// </summary>
    private void TryToAddAlertInformation(IDeviceAlertInformation alertInfo)
    {
      if (alertInfo == null)
      {
        return;
      }

      this.AlertInformations.Add(alertInfo);
      alertInfo.DeviceAlertAdded += DeviceAlertSource_DeviceAlertAdded;
      alertInfo.DeviceAlertRemoved += DeviceAlertSource_DeviceAlertRemoved;

      foreach (var alert in alertInfo.DeviceAlerts)
      {
        this.DeviceAlertCatalog.Add(new DeviceAlertCatalogItem(alert, alertInfo.DeviceNameProperty, alertInfo.ChannelDescription));
      }
    }

    private void TryToAddAlertInformation(IDeviceAlertInformationProvider alertInfoProvider)
    {
      if (alertInfoProvider == null)
      {
        return;
      }

      // A provider whose AlertInformation is null is skipped by the overload above.
      this.TryToAddAlertInformation(alertInfoProvider.AlertInformation);
    }

    /// <summary>
    /// Registers the device itself, then each channel of a DWR receiver or each slot of a BC
    /// charger; anything not implementing the provider interface becomes null and is skipped. Other
    /// device types contribute only themselves.
    /// </summary>
    private void TryToAddAlertInformationOf(IDevice device)
    {
      this.TryToAddAlertInformation(device as IDeviceAlertInformationProvider);

      if (device.Type == DeviceType.DWR)
      {
        var receiver = device as IReceiver;

        for (var i = 0; i < receiver.NumberOfChannels; ++i)
        {
          var channel = receiver.ChannelAt(i);

          this.TryToAddAlertInformation(channel as IDeviceAlertInformationProvider);
        }
      }
      else if (device.Type == DeviceType.BC)
      {
        var batteryCharger = device as IBatteryCharger;

        for (var i = 0; i < batteryCharger.NumberOfSlots; ++i)
        {
          var slot = batteryCharger.SlotAt(i);

          this.TryToAddAlertInformation(slot as IDeviceAlertInformationProvider);
        }
      }
    }

    /// <summary>
    /// Deletes catalog items whose DeviceAlert is the very same object as one of the source's
    /// current alerts, then unsubscribes and forgets the source; alerts with no matching item are
    /// passed over.
    /// </summary>
    private void TryToRemoveAlertInformation(IDeviceAlertInformation alertInfo)
    {
      if (alertInfo == null)
      {
        return;
      }

      foreach (var deviceAlert in alertInfo.DeviceAlerts)
      {
        var item = this.DeviceAlertCatalog.Items.Find(x => ReferenceEquals(x.DeviceAlert, deviceAlert));

        if (item != null)
        {
          this.DeviceAlertCatalog.Remove(item);
        }
      }

      alertInfo.DeviceAlertAdded -= DeviceAlertSource_DeviceAlertAdded;
      alertInfo.DeviceAlertRemoved -= DeviceAlertSource_DeviceAlertRemoved;
      this.AlertInformations.Remove(alertInfo);
    }

    private void TryToRemoveAlertInformation(IDeviceAlertInformationProvider alertInfoProvider)
    {
      if (alertInfoProvider == null)
      {
        return;
      }

      this.TryToRemoveAlertInformation(alertInfoProvider.AlertInformation);
    }

    /// <summary>
    /// Walks the same device, channel and slot set as TryToAddAlertInformationOf, so what was
    /// registered for a device is released.
    /// </summary>
    private void TryToRemoveAlertInformationOf(IDevice device)
    {
      this.TryToRemoveAlertInformation(device as IDeviceAlertInformationProvider);

      if (device.Type == DeviceType.DWR)
      {
        var receiver = device as IReceiver;

        for (var i = 0; i < receiver.NumberOfChannels; ++i)
        {
          var channel = receiver.ChannelAt(i);

          this.TryToRemoveAlertInformation(channel as IDeviceAlertInformationProvider);
        }
      }
      else if (device.Type == DeviceType.BC)
      {
        var batteryCharger = device as IBatteryCharger;

        for (var i = 0; i < batteryCharger.NumberOfSlots; ++i)
        {
          var slot = batteryCharger.SlotAt(i);

          this.TryToRemoveAlertInformation(slot as IDeviceAlertInformationProvider);
        }
      }
    }

    private void DeviceRepository_RootDeviceAdded(object sender, DeviceRelatedEventArgs e)
    {
      // Collects nodes of the new root's tree with a predicate that accepts every node, so child
      // devices are registered along with the root.
      var devices = TreeNodeUtility.Find(e.Device, true, x => true);

      foreach (var device in devices)
      {
        this.TryToAddAlertInformationOf(device);
      }
    }

    private void DeviceRepository_DeviceRemoved(object sender, DeviceRelatedEventArgs e)
    {
      var device = e.Device;

      this.TryToRemoveAlertInformationOf(device);
    }

    private void DeviceRepository_DeviceReplaced(object sender, DeviceReplacedEventArgs e)
    {
      var device = e.NewDevice;

      this.TryToAddAlertInformationOf(device);
    }

    private void DeviceAlertSource_DeviceAlertAdded(object sender, GenericEventArgs<IDeviceAlert> e)
    {
      var deviceAlertSource = sender as IDeviceAlertSource;

      if (deviceAlertSource == null)
      {
        return;
      }

      // The catalog item takes the sender's name property and channel description, which is why a
      // sender that isn't an IDeviceAlertSource is ignored.
      this.DeviceAlertCatalog.Add(new DeviceAlertCatalogItem(e.Content, deviceAlertSource.DeviceNameProperty, deviceAlertSource.ChannelDescription));
    }

    private void DeviceAlertSource_DeviceAlertRemoved(object sender, GenericEventArgs<IDeviceAlert> e)
    {
      var deviceAlertSource = sender as IDeviceAlertSource;

      if (deviceAlertSource == null)
      {
        return;
      }

      // Matches by reference to the removed alert object; if no item is found, nothing happens.
      var item = this.DeviceAlertCatalog.Items.Find(x => ReferenceEquals(x.DeviceAlert, e.Content));

      if (item != null)
      {
        this.DeviceAlertCatalog.Remove(item);
      }
    }
  }
}
