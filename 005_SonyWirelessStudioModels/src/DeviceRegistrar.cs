/*
 * Registers, unregisters and updates devices built from blueprints, placing each one in either a
 * visible repository or an invisible repository taken from the service locator. Before any change,
 * a chain of checks runs in a fixed order. The root and enabled child addresses must not repeat
 * inside the blueprint, must not clash with devices in the visible repository, and must not be in
 * the omitted-address repository. Per-type counts must also stay within their limits. Public entry
 * points lock on the instance and then call unlocked helpers, so each check and the repository
 * change that follows it happen under one lock.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using log4net;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.Models.Constants;
using Sony.WirelessStudio.Models.Internal;
using Sony.WirelessStudio.Models.Utilities;
using Sony.WirelessStudio.Toolkit;
using IDevice = Sony.WirelessStudio.ModelInterfaces.IDevice;

namespace Sony.WirelessStudio.Models
{
    /// <summary>
    /// IDeviceRegistrar interface client.
    /// </summary>
    internal class DeviceRegistrar : Internal.IDeviceRegistrar, ModelInterfaces.IDeviceRegistrar
    {
        private static readonly ILog Log = LogUtility.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Constructor.
        /// </summary>
        public DeviceRegistrar()
        {
            // The repositories are resolved once, at construction. Only the Normal repository is
            // consulted by the address and count checks, so devices placed in the Invisible
            // repository never count against later registrations.
            DeviceRepository = ServiceLocator.GetInstance<IDeviceRepository>(DeviceRepositoryKeys.Normal);
            InvisibleDeviceRepository = ServiceLocator.GetInstance<IDeviceRepository>(DeviceRepositoryKeys.Invisible);
            OmittedIPAddressRepository = ServiceLocator.GetInstance<IOmittedIPAddressRepository>();
        }

        /// <summary>
        /// Device repository.
        /// </summary>
        protected IDeviceRepository DeviceRepository { get; }

        /// <summary>
        /// Invisible device repository.
        /// </summary>
        protected IDeviceRepository InvisibleDeviceRepository { get; }

        /// <summary>
        /// OmittedIPAddress repository.
        /// </summary>
        protected IOmittedIPAddressRepository OmittedIPAddressRepository { get; }

        /// <summary>
        /// Determine whether a device can be registered with the specified blueprint, without locking.
        /// </summary>
        private bool CanRegisterInternal(IDeviceBlueprint blueprint, ref IError error)
        {
            // Each check returns true on failure and stops the chain, so error holds only the
            // first problem found. Duplicates inside the blueprint are reported before clashes
            // with registered devices, and those before omitted addresses.
            if (CheckIPAddressConflicts(blueprint, ref error)) return false;
            if (CheckIPAddressExistsForRegistering(blueprint, ref error)) return false;
            if (CheckIPAddressIsOmitted(blueprint, ref error)) return false;

            // Device types not listed here have no count limit and pass as soon as the address
            // checks succeed.
            switch (blueprint.DeviceType)
            {
                case DeviceType.DWR:
                    // One device is being added. If the limit is N and N receivers are already
                    // registered, N + 1 > N and registration is refused.
                    if (CheckThatNumberOfRegisteredDevicesIsOverLimit(
                        DeviceType.DWR,
                        1,
                        DeviceConstants.MaximumNumberOfReceivers))
                    {
                        {
                            // The second type is Unknown here, while the receiver check in the PB
                            // case passes PB. This tells a limit reached directly apart from one
                            // reached through a portable base unit's children.
                            error = CreateLocalError(
                                DeviceRegistrationError.Code.OverMaximumCount,
                                new DeviceRegistrationErrorInfo(
                                    DeviceType.DWR,
                                    DeviceType.Unknown,
                                    DeviceConstants.MaximumNumberOfReceivers));
                        }
                        return false;
                    }
                    break;

                case DeviceType.RMU:
                    if (CheckThatNumberOfRegisteredDevicesIsOverLimit(
                        DeviceType.RMU,
                        1,
                        DeviceConstants.MaximumNumberOfRemoteControlUnits))
                    {
                        {
                            error = CreateLocalError(
                                DeviceRegistrationError.Code.OverMaximumCount,
                                new DeviceRegistrationErrorInfo(
                                    DeviceType.RMU,
                                    DeviceType.Unknown,
                                    DeviceConstants.MaximumNumberOfRemoteControlUnits));
                        }
                        return false;
                    }
                    break;

                // A portable base unit must pass two limits: its own count, and the receiver count
                // with its enabled children added.
                case DeviceType.PB:
                    if (CheckThatNumberOfRegisteredDevicesIsOverLimit(
                        DeviceType.PB,
                        1,
                        DeviceConstants.MaximumNumberOfPortableBaseUnits))
                    {
                        {
                            error = CreateLocalError(
                                DeviceRegistrationError.Code.OverMaximumCount,
                                new DeviceRegistrationErrorInfo(
                                    DeviceType.PB,
                                    DeviceType.Unknown,
                                    DeviceConstants.MaximumNumberOfPortableBaseUnits));
                        }
                        return false;
                    }

                    // Every enabled child counts against the receiver limit. Example: with limit
                    // L, L - 2 receivers registered and three enabled children, (L - 2) + 3 = L +
                    // 1 > L, so the check fails and reports DWR via PB.
                    if (CheckThatNumberOfRegisteredDevicesIsOverLimit(
                        DeviceType.DWR,
                        PortableBaseunitUtility.NumberOfEnabledChildren(blueprint),
                        DeviceConstants.MaximumNumberOfReceivers))
                    {
                        {
                            error = CreateLocalError(
                                DeviceRegistrationError.Code.OverMaximumCount,
                                new DeviceRegistrationErrorInfo(
                                    DeviceType.DWR,
                                    DeviceType.PB,
                                    DeviceConstants.MaximumNumberOfReceivers));
                        }
                        return false;
                    }
                    break;

                case DeviceType.BC:
                    if (CheckThatNumberOfRegisteredDevicesIsOverLimit(
                            DeviceType.BC,
                            1,
                            DeviceConstants.MaximumNumberOfBatteryChargers))
                    {
                        {
                            error = CreateLocalError(
                                DeviceRegistrationError.Code.OverMaximumCount,
                                new DeviceRegistrationErrorInfo(
                                    DeviceType.BC,
                                    DeviceType.Unknown,
                                    DeviceConstants.MaximumNumberOfBatteryChargers));
                        }
                        return false;
                    }
                    break;
            }
            return true;
        }

        /// <summary>
        /// Determine whether a device can be updated with the specified blueprint, without locking.
        /// </summary>
        private bool CanUpdateDeviceInternal(IDevice device, IDeviceBlueprint blueprint, ref IError error)
        {
            // Same order as for registering, except that the existing-address check leaves out the
            // device being updated. A blueprint that keeps the device's current addresses
            // therefore passes.
            if (CheckIPAddressConflicts(blueprint, ref error)) return false;
            if (CheckIPAddressExistsForUpdating(device, blueprint, ref error)) return false;
            if (CheckIPAddressIsOmitted(blueprint, ref error)) return false;

            // Only growth in channels is checked against the receiver limit. Example: 2 active
            // channels now and 4 enabled in the blueprint adds 2 to the count, while going from 4
            // to 2 skips the check entirely.
            if (blueprint.DeviceType == DeviceType.PB)
            {
                var presentChannelCount = PortableBaseunitUtility.NumberOfActiveChannels(device as ModelInterfaces.IPortableBaseUnit);
                var futureChannelCount = PortableBaseunitUtility.NumberOfEnabledChildren(blueprint);
                if (presentChannelCount < futureChannelCount)
                {
                    if (CheckThatNumberOfRegisteredDevicesIsOverLimit(
                            DeviceType.DWR,
                            futureChannelCount - presentChannelCount,
                            DeviceConstants.MaximumNumberOfReceivers))
                    {
                        error = CreateLocalError(
                            DeviceRegistrationError.Code.OverMaximumCount,
                            new DeviceRegistrationErrorInfo(
                                DeviceType.DWR,
                                DeviceType.PB,
                                DeviceConstants.MaximumNumberOfReceivers));
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Validates, builds the device, attaches enabled receivers for a PB, stores it, then
        /// refreshes its status, all while the caller holds the instance lock.
        /// </summary>
        private IDevice RegisterInternal(IDeviceBlueprint blueprint, bool visible, ref IError error)
        {
            // CanRegister takes the same lock again. This does not block, because a C# lock is
            // reentrant for the thread already holding it. It also resets error to null, so a
            // successful registration leaves error null.
            if (!CanRegister(blueprint, out error)) return null;

            var device = blueprint.CreateDevice();
            if (device.Type == DeviceType.PB)
            {
                var pbu = device as ModelInterfaces.IPortableBaseUnit;
                // Receivers are placed at the same slot index as their child blueprint. Null or
                // disabled child slots are skipped and left as CreateDevice produced them.
                for (var i = 0; i < blueprint.NumberOfChildren; ++i)
                {
                    var child = blueprint.ChildAt(i);
                    if ((child != null) && child.IsEnabled)
                    {
                        pbu.ReplaceReceiver(i, child.CreateDevice() as ModelInterfaces.IReceiver);
                    }
                }
            }

            // The visible flag picks the repository. Devices stored invisibly are still found by
            // Unregister but are ignored by every registration and update check.
            if (visible)
            {
                DeviceRepository.AddRootDevice(device);
            }
            else
            {
                InvisibleDeviceRepository.AddRootDevice(device);
            }

            // Status is refreshed only after the device is in its repository. When the blueprint
            // carries a core device, it is passed on to the refresh.
            if (blueprint.CoreDevice == null)
            {
                device.UpdateAllStatus();
            }
            else
            {
                device.UpdateAllStatus(blueprint.CoreDevice);
            }

            return device;
        }

        /// <summary>
        /// Determine whether one of ip addresses of blueprint conflicts.
        /// Determine whether settings can not by stored together.
        /// </summary>
        private bool CheckIPAddressConflicts(IDeviceBlueprint blueprint, ref IError error)
        {
            // Looks only at the blueprint's own addresses, not at registered devices, so it
            // reports a duplicate inside one blueprint with its own error code.
            if (CheckIPAddressConflicts(MakeIPAddresses(blueprint)))
            {
                error = CreateLocalError(DeviceRegistrationError.Code.IPAddressesInDeviceConflicted);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Create ip addresses.
        /// </summary>
        private static IEnumerable<IPAddress> MakeIPAddresses(IDeviceBlueprint blueprint)
        {
            // Root address first, then the address of each enabled child. A null blueprint gives
            // an empty list, which never conflicts.
            var ipAddresses = new List<IPAddress>();
            if (blueprint != null)
            {
                ipAddresses.Add(blueprint.IPAddress);
                foreach (var child in blueprint.Children)
                {
                    if (child.IsEnabled)
                    {
                        ipAddresses.Add(child.IPAddress);
                    }
                }
            }
            return ipAddresses;
        }

        /// <summary>
        /// Determine whether one of ip addresses conflicts.
        /// </summary>
        private bool CheckIPAddressConflicts(IEnumerable<IPAddress> ipAddresses)
        {
            // Each address is compared with all those seen before it, and the first repeat returns
            // true. Example: [A, B, A] returns true on the third entry, while an empty list
            // returns false. Cost grows with the square of the count.
            var registeredIpAddresses = new List<IPAddress>();
            foreach (var ipAddress in ipAddresses)
            {
                if (registeredIpAddresses.Exists((p) => p.Equals(ipAddress)))
                {
                    return true;
                }

                registeredIpAddresses.Add(ipAddress);
            }

            return false;
        }

        /// <summary>
        /// Determine whether ip address registered this time already exists.
        /// </summary>
        private bool CheckIPAddressExistsForRegistering(IDeviceBlueprint blueprint, ref IError error)
        {
            // Registered addresses and the blueprint's addresses are checked as one list. A repeat
            // within the blueprint alone would also match here, but CanRegisterInternal has
            // already reported that case under its own code.
            var ipAddresses = MakeIPAddressesOfAllDevicesAfterRegistering(blueprint);
            if (CheckIPAddressConflicts(ipAddresses))
            {
                error = CreateLocalError(DeviceRegistrationError.Code.IPAddressConflicted);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Determine whether ip address updated this time already exists.
        /// </summary>
        private bool CheckIPAddressExistsForUpdating(IDevice device, IDeviceBlueprint blueprint, ref IError error)
        {
            var ipAddresses = MakeIPAddressesOfAllDevicesAfterUpdating(device, blueprint);
            if (CheckIPAddressConflicts(ipAddresses))
            {
                error = CreateLocalError(DeviceRegistrationError.Code.IPAddressConflicted);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Create all device ip addresses such as exists and registered.
        /// </summary>
        private IEnumerable<IPAddress> MakeIPAddressesOfAllDevicesAfterRegistering(IDeviceBlueprint blueprint)
        {
            // The null check only matters for direct calls, since every public caller has already
            // rejected a null blueprint.
            if (blueprint == null)
            {
                throw new ArgumentNullException("blueprint");
            }

            var ipAddresses = new List<IPAddress>();

            // An always-true filter takes every device the visible repository returns.
            var devices = DeviceRepository.FindDevices((device) => true);
            ipAddresses.AddRange(devices.Select((device) => device.IPAddress));

            // Same selection as MakeIPAddresses: the root plus only the enabled children.
            ipAddresses.Add(blueprint.IPAddress);
            foreach (var child in blueprint.Children)
            {
                if (child.IsEnabled)
                {
                    ipAddresses.Add(child.IPAddress);
                }
            }

            return ipAddresses;
        }

        /// <summary>
        /// Create all device ip addresses such as exists and registered.
        /// </summary>
        private IEnumerable<IPAddress> MakeIPAddressesOfAllDevicesAfterUpdating(IDevice deviceToUpdate, IDeviceBlueprint blueprint)
        {
            if (deviceToUpdate == null)
            {
                throw new ArgumentNullException("deviceToUpdate");
            }

            if (blueprint == null)
            {
                throw new ArgumentNullException("blueprint");
            }

            var ipAddresses = new List<IPAddress>();
            // The repository result is copied into a list so that the device being updated can be
            // removed without touching the repository.
            var devices = new List<IDevice>(
                DeviceRepository.FindDevices((device) => true));
            // Removing the device, and for a PB its non-null children, keeps their current
            // addresses out of the comparison. Without this, re-saving a device with unchanged
            // addresses would conflict with itself. Remove simply returns false if an entry is
            // absent.
            devices.Remove(deviceToUpdate);
            if (deviceToUpdate.Type == DeviceType.PB)
            {
                foreach (var child in deviceToUpdate.Children)
                {
                    if (child != null)
                    {
                        devices.Remove(child);
                    }
                }
            }
            ipAddresses.AddRange(devices.Select((device) => device.IPAddress));

            // The blueprint's new addresses take the place of those just removed.
            ipAddresses.Add(blueprint.IPAddress);
            foreach (var child in blueprint.Children)
            {
                if (child.IsEnabled)
                {
                    ipAddresses.Add(child.IPAddress);
                }
            }

            return ipAddresses;
        }

        /// <summary>
        /// Determine whether ip address registered this time has been omitted.
        /// </summary>
        private bool CheckIPAddressIsOmitted(IDeviceBlueprint blueprint, ref IError error)
        {
            if (CheckIPAddressIsOmitted(blueprint))
            {
                error = CreateLocalError(DeviceRegistrationError.Code.IPAddressOmitted);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Determine whether ip address has been omitted.
        /// </summary>
        private bool CheckIPAddressIsOmitted(IDeviceBlueprint blueprint)
        {
            // The root address is always checked, but children are checked only for PB blueprints.
            // The conflict checks, by contrast, include enabled children of any device type.
            if (this.OmittedIPAddressRepository.ConflictsIPAddress(blueprint.IPAddress))
            {
                return true;
            }

            if (blueprint.DeviceType == DeviceType.PB)
            {
                foreach (var child in blueprint.Children)
                {
                    if (child.IsEnabled)
                    {
                        if (this.OmittedIPAddressRepository.ConflictsIPAddress(child.IPAddress))
                        {
                            return true;
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Determine whether number of registered device is over the limit.
        /// </summary>
        private bool CheckThatNumberOfRegisteredDevicesIsOverLimit(DeviceType deviceType, int addCount, int limit)
        {
            // Only a count strictly above the limit fails, so reaching the limit exactly is
            // allowed. Example: with limit 4, 3 registered and 1 added, 4 > 4 is false and the
            // device is accepted.
            return (NumberOfRegisteredDevices(deviceType) + addCount) > limit;
        }

        /// <summary>
        /// Count numbers of registered devices. 
        /// </summary>
        private int NumberOfRegisteredDevices(DeviceType deviceType)
        {
            int count = 0;
            // Counting covers only the visible repository, so invisibly registered devices never
            // use up a type's quota.
            foreach (var d in DeviceRepository.FindDevices((IDevice d) => d.Type == deviceType))
            {
                ++count;
            }

            return count;
        }

        /// <summary>
        /// Create an instance of <see cref="IError"/> with local error domain.
        /// </summary>
        private static IError CreateLocalError(DeviceRegistrationError.Code errorCode, IDeviceRegistrationErrorInfo additionalInfo = null)
        {
            // Every registration error shares one domain, with the code stored as an int.
            // Additional info is supplied only by the count-limit errors.
            return new ErrorInfo(
                    DeviceRegistrationError.Domain,
                    (int)errorCode,
                    additionalInfo);
        }

        /// <summary>
        /// Get if device can be registered.
        /// </summary>
        public bool CanRegister(IDeviceBlueprint blueprint, out IError error)
        {
            // Error is cleared first so that a successful check always leaves it null.
            error = null;
            if (blueprint == null)
            {
                throw new ArgumentNullException("blueprint");
            }

            // The lock keeps the checks from interleaving with a Register or UpdateDevice on
            // another thread.
            lock (this)
            {
                return CanRegisterInternal(blueprint, ref error);
            }
        }

        /// <summary>
        /// Get if device can be unregistered.
        /// </summary>
        public bool CanUnregister(IDevice device)
        {
            if (device == null)
            {
                throw new ArgumentNullException("device");
            }

            // As of now, can be always unregistered.
            // Corresponding is not checked.
            return true;
        }

        /// <summary>
        /// Get if device can be updated.
        /// </summary>
        public bool CanUpdateDevice(IDevice device, IDeviceBlueprint blueprint, out IError error)
        {
            error = null;
            if (device == null)
            {
                throw new ArgumentNullException("device");
            }

            if (blueprint == null)
            {
                throw new ArgumentNullException("blueprint");
            }

            // Locked for the same reason as CanRegister, so that both checks see one consistent
            // repository state.
            lock (this)
            {
                return CanUpdateDeviceInternal(device, blueprint, ref error);
            }
        }

        /// <summary>
        /// Register device with blueprint.
        /// </summary>
        public IDevice Register(IDeviceBlueprint blueprint, out IError error)
        {
            error = null;
            if (blueprint == null)
            {
                throw new ArgumentNullException("blueprint");
            }

            lock (this)
            {
                // The public overload always registers visibly. The ref overload at the end of the
                // class lets internal callers choose.
                return RegisterInternal(blueprint, true, ref error);
            }
        }

        /// <summary>
        /// Register device with blueprint.
        /// </summary>
        public IDevice Register(IDeviceBlueprint blueprint)
        {
            IError error = null;
            // The error is thrown away, so callers only get a device or null.
            return Register(blueprint, out error);
        }

        /// <summary>
        /// Unregister device.
        /// </summary>
        public bool Unregister(IDevice device)
        {
            if (device == null)
            {
                throw new ArgumentNullException("device");
            }

            lock (this)
            {
                // Devices are matched by reference, searching the visible repository first and
                // then the invisible one. The repository's own removal result is returned, and
                // false means neither repository held the device.
                if (DeviceRepository.FindFirstDevice((x) => object.ReferenceEquals(x, device)) != null)
                {
                    return DeviceRepository.RemoveDevice(device);
                }
                if (InvisibleDeviceRepository.FindFirstDevice((x) => object.ReferenceEquals(x, device)) != null)
                {
                    return InvisibleDeviceRepository.RemoveDevice(device);
                }

                return false;
            }
        }

        /// <summary>
        /// Update device informations.
        /// </summary>
        public bool UpdateDevice(IDevice device, IDeviceBlueprint blueprint, out IError error)
        {
            error = null;
            if (device == null)
            {
                throw new ArgumentNullException("device");
            }

            if (blueprint == null)
            {
                throw new ArgumentNullException("blueprint");
            }

            // The slot loop below reads blueprint.ChildAt(i) for every device slot, so the counts
            // must match exactly. This throws before any lock is taken or check is run.
            if (device.MaximumNumberOfChildren != blueprint.NumberOfChildren)
            {
                throw new ArgumentException("The numbers of children differ.");
            }

            lock (this)
            {
                // Nothing is modified unless every check passes, so a refused update leaves the
                // device unchanged.
                if (!CanUpdateDeviceInternal(device, blueprint, ref error))
                {
                    return false;
                }

                // The root model and address are overwritten before the child slots are
                // reconciled.
                device.Model = blueprint.DeviceModel;
                device.IPAddress = blueprint.IPAddress;

                for (var i = 0; i < device.MaximumNumberOfChildren; ++i)
                {
                    var child = device.ChildDeviceAt(i);
                    var childBlueprint = blueprint.ChildAt(i);
                    // Each slot is reconciled from its child blueprint. An existing, enabled child
                    // is updated in place. An empty slot whose blueprint is enabled gets a new
                    // device placed at index i under this device. An existing child whose
                    // blueprint is disabled is removed. An empty slot whose blueprint is disabled
                    // stays as it is.
                    if ((child != null) && childBlueprint.IsEnabled)
                    {
                        child.Model = childBlueprint.DeviceModel;
                        child.IPAddress = childBlueprint.IPAddress;
                        // Besides model and address, an updated child also takes the blueprint's
                        // core device handle. The root device does not.
                        child.CoreDeviceHandle = childBlueprint.CoreDeviceHandle;
                    }
                    else if ((child == null) && childBlueprint.IsEnabled)
                    {
                        DeviceRepository.ReplaceDevice(i, childBlueprint.CreateDevice(), device);
                    }
                    else if ((child != null) && !childBlueprint.IsEnabled)
                    {
                        DeviceRepository.RemoveDevice(child);
                    }
                }

                // Root devices are re-sorted after every successful update, even when no child
                // slot changed.
                DeviceRepository.SortRootDevices();

                return true;
            }
        }

        /// <summary>
        /// Update device informations.
        /// </summary>
        public bool UpdateDevice(IDevice device, IDeviceBlueprint blueprint)
        {
            IError error = null;
            // The error is thrown away, so callers only learn whether the update happened.
            return UpdateDevice(device, blueprint, out error);
        }

        /// <summary>
        /// Implements the internal registrar interface and lets the caller choose visibility. This
        /// overload does not clear error before its null check, but CanRegister inside
        /// RegisterInternal resets it to null before checking.
        /// </summary>
        public IDevice Register(IDeviceBlueprint blueprint, bool visible, ref IError error)
        {
            if (blueprint == null)
            {
                throw new ArgumentNullException("blueprint");
            }

            lock (this)
            {
                // Locked like the public overloads. The check and the insertion into the chosen
                // repository happen under the same lock.
                return RegisterInternal(blueprint, visible, ref error);
            }
        }
    }
}
