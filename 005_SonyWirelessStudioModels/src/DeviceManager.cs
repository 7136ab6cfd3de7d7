/*
 * Front end for registering, unregistering, updating and searching devices. Most operations lock
 * the instance and refuse to proceed while the task container reports a running task. Depending on
 * the method, the refusal is false, a busy task, a busy result or null. Registration and
 * unregistration pick a task type from the blueprint or device and run it directly; only the
 * search is started through the container's ExecuteTask. Update talks to the engine first and then
 * hands off to the registrar for the device type.
 */
using System;

using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.Models.Constants;
using Sony.WirelessStudio.Models.Tasks;
using Sony.WirelessStudio.Models.Utilities;

namespace Sony.WirelessStudio.Models
{
  public class DeviceManager : IDeviceManager
  {
    public DeviceManager(IDeviceRegistrarProvider deviceRegistrarProvider, IDeviceBlueprintProvider deviceBlueprintProvider, IEngine engine, IConfiguration configuration)
    {
      if (deviceRegistrarProvider == null)
      {
        throw new ArgumentNullException("deviceRegistrarProvider");
      }
      if (deviceBlueprintProvider == null)
      {
        throw new ArgumentNullException("deviceBlueprintProvider");
      }
      if (engine == null)
      {
        throw new ArgumentNullException("engine");
      }
      if (configuration == null)
      {
        throw new ArgumentNullException("configuration");
      }

      this.DeviceRegistrarProvider = deviceRegistrarProvider;
      this.DeviceBlueprintProvider = deviceBlueprintProvider;
      this.Engine = engine;
      this.Configuration = configuration;
      // The container's RunningTask is the busy flag checked by the Can methods and by the
      // operations themselves.
      this.TaskContainer = new TaskContainer<ITask<ITaskResult>>();
    }

    private IDeviceRegistrarProvider DeviceRegistrarProvider
    {
      get;
    }

    private IDeviceBlueprintProvider DeviceBlueprintProvider
    {
      get;
    }

    private IEngine Engine
    {
      get;
    }

    private IConfiguration Configuration
    {
      get;
    }

    private TaskContainer<ITask<ITaskResult>> TaskContainer
    {
      get;
    }

    public bool SupportsPB
    {
      get
      {
        // Portable base units are supported only when the configured location is Japan.
        return (this.Configuration.Location == Location.Japan);
      }
    }

    public bool CanRegisterDevice(IDeviceBlueprint deviceBlueprint, out IError error)
    {
      error = null;
      lock (this)
      {
        // Returns false while a task runs, without asking the registrar, so the error is null.
        if (this.TaskContainer.RunningTask != null)
        {
          return false;
        }

        return this.DeviceRegistrarProvider.Request(deviceBlueprint.DeviceType).CanRegister(deviceBlueprint, out error);
      }
    }

    public ITask<ITaskResult> RegisterDevice(IDeviceBlueprint deviceBlueprint)
    {
      if (deviceBlueprint == null)
      {
        throw new ArgumentNullException("deviceBlueprint");
      }

      lock (this)
      {
        if (this.TaskContainer.RunningTask != null)
        {
          return PseudoTaskConstants.BusyErrorTask;
        }

        var registerDeviceTask = CreateRegisterDeviceTask(deviceBlueprint);

        // In online mode the task is returned while it still runs; otherwise it has finished
        // before it is returned.
        if (this.Configuration.OnlineMode == true)
        {
          registerDeviceTask.ExecuteAsync();
        }
        else
        {
          registerDeviceTask.Execute();
        }

        return registerDeviceTask;
      }
    }

    public bool CanUnregister(IDevice device)
    {
      lock (this)
      {
        if (this.TaskContainer.RunningTask != null)
        {
          return false;
        }

        return this.DeviceRegistrarProvider.Request(device.Type).CanUnregister(device);
      }
    }

    public ITaskResult UnregisterDevice(IDevice device)
    {
      lock (this)
      {
        if (device == null)
        {
          throw new ArgumentNullException("device");
        }

        if (this.TaskContainer.RunningTask != null)
        {
          // Busy is reported as a failed result rather than an exception.
          return TaskResultUtility.Create(CommonError.Code.Busy);
        }

        var unregisterDeviceTask = CreateUnregisterDeviceTask(device);

        // Runs synchronously, so Result is ready on the next line.
        unregisterDeviceTask.Execute();
        return unregisterDeviceTask.Result;
      }
    }

    public bool CanUpdateDevice(IDevice device, IDeviceBlueprint deviceBlueprint, out IError error)
    {
      if (device == null)
      {
        throw new ArgumentNullException("device");
      }
      if (deviceBlueprint == null)
      {
        throw new ArgumentNullException("deviceBlueprint");
      }

      // Unlike the other checks, this neither locks nor consults the running task.
      return this.DeviceRegistrarProvider.Request(device.Type).CanUpdateDevice(device, deviceBlueprint, out error);
    }

    public bool UpdateDevice(IDevice device, IDeviceBlueprint deviceBlueprint)
    {
      if (device == null)
      {
        throw new ArgumentNullException("device");
      }
      if (deviceBlueprint == null)
      {
        throw new ArgumentNullException("deviceBlueprint");
      }

      lock (this) {
        // Engine steps run in order and stop at the first failure; steps already done are not
        // reverted. For example, the IP address change stays in place when ChangeModel then fails.
        if (this.Engine.ChangeIPAddress(device.CoreDeviceHandle, deviceBlueprint.IPAddress.ToString()) == false) {
          return false;
        }
        if (this.Engine.ChangeModel(device.CoreDeviceHandle, deviceBlueprint.DeviceModel) == false) {
          return false;
        }

        if (device.Type == DeviceType.PB) {
          if (this.Engine.SetReceiverToPB(device.CoreDeviceHandle, deviceBlueprint.Children) == false) {
            return false;
          }

          // After the receivers are set on the unit, their engine handles are copied back into the
          // blueprint's children by index. For example, with three children and two receivers,
          // children 0 and 1 get handles and child 2 keeps its own.
          var pb = this.Engine.GetDevice(device.CoreDeviceHandle) as GalsaVo.WseDevicePB;

          for (var i = 0; i < deviceBlueprint.NumberOfChildren; i++) {
            if (i < pb.ReceiverCount) {
              var receiver = pb.GetAtReceiver(i);

              // A null receiver leaves that child's handle unchanged.
              if (receiver != null) {
                deviceBlueprint.ChildAt(i).CoreDeviceHandle = receiver.Handle;
              }
            }
          }
        }

        // The registrar runs only after every engine step has succeeded.
        return this.DeviceRegistrarProvider.Request(device.Type).UpdateDevice(device, deviceBlueprint);
      }
    }

    public bool CanSearchDevices()
    {
      lock (this)
      {
        return (this.TaskContainer.RunningTask == null);
      }
    }

    public ITask<ITaskResult> SearchDevices()
    {
      lock (this)
      {
        if (this.TaskContainer.RunningTask != null)
        {
          // A busy search yields null, whereas a refusal by the container yields ErrorTask.
          return null;
        }

        var task = new DeviceManagerSearchDevicesTask(new SearchDevicesTask(this.Engine, this.DeviceBlueprintProvider, this.DeviceRegistrarProvider, this.Configuration), ServiceLocator.GetInstance<IDeviceRepository>(), this.Engine, this.Configuration);

        // The lambda starts the task asynchronously and returns it to the container.
        if (this.TaskContainer.ExecuteTask(() => { task.ExecuteAsync(); return task; }) == false)
        {
          return PseudoTaskConstants.ErrorTask;
        }

        return task;
      }
    }

    private static RegisterDeviceTask CreateRegisterDeviceTask(IDeviceBlueprint deviceBlueprint)
    {
      // PB blueprints get the portable base unit task; every other type uses the plain
      // registration task.
      if (deviceBlueprint.DeviceType == DeviceType.PB)
      {
        return new RegisterPortableBaseUnitTask(deviceBlueprint);
      }

      return new RegisterDeviceTask(deviceBlueprint);
    }

    private static UnregisterDeviceTask CreateUnregisterDeviceTask(IDevice device)
    {
      // A device whose parent is a portable base unit is unregistered as a receiver of that unit.
      if (device.ParentDevice is IPortableBaseUnit)
      {
        return new UnregisterPortableReceiverTask(device.ParentDevice as IPortableBaseUnit, device as IReceiver);
      }

      return new UnregisterDeviceTask(device);
    }
  }
}
