/*
 * Registers devices by creating them from blueprints and adding them to the repository as root
 * devices, and unregisters them by removing them again. Every registration and unregistration
 * check succeeds, and the Register shown here never sets the error reference.
 */
using System;

using Sony.WirelessStudio.ModelInterfaces;

namespace Sony.WirelessStudio.Models.Dummies
{
    /// <summary>
    /// Device registrar.
    /// </summary>
    internal partial class DeviceRegistrar : IDeviceRegistrar
    {
        public DeviceRegistrar(IDeviceRepository deviceRepository, IMessageLogManager messageLogManager)
        {
            if (deviceRepository == null)
            {
                throw new ArgumentNullException(nameof(deviceRepository));
            }

            // Only the repository is required; the message log manager is stored as given.
            DeviceRepository = deviceRepository;
            MessageLogManager = messageLogManager;
        }

        public IDeviceRepository DeviceRepository { get; }
        IMessageLogManager MessageLogManager { get; }

        /// <inheritdoc/>
        public bool CanRegister(IDeviceBlueprint blueprint, ref IError error)
        {
            return true;
        }

        /// <inheritdoc/>
        public bool CanUnregister(IDevice device)
        {
            return true;
        }

        /// <inheritdoc/>
        public IDevice Register(IDeviceBlueprint blueprint, ref IError error)
        {
            if (blueprint == null)
            {
                throw new ArgumentNullException(nameof(blueprint));
            }

            // Creation and insertion run under one lock so registrar calls do not interleave; the
            // new device is returned after it is added.
            lock (this)
            {
                var device = blueprint.CreateDevice();
                DeviceRepository.AddRootDevice(device);

                return device;
            }
        }

        /// <inheritdoc/>
        public IDevice Register(IDeviceBlueprint blueprint)
        {
            // Callers of this overload do not get the error back.
            IError error = null;
            return Register(blueprint, ref error);
        }

        /// <inheritdoc/>
        public bool Unregister(IDevice device)
        {
            if (device == null)
            {
                throw new ArgumentNullException(nameof(device));
            }

            lock (this)
            {
                // Returns the repository's result; the device argument must not be null.
                return DeviceRepository.RemoveDevice(device);
            }
        }

        /// <inheritdoc/>
        public bool UpdateDevice(IDevice device, IDeviceBlueprint blueprint)
        {
            IError error = null;
            return UpdateDevice(device, blueprint, ref error);
        }
    }
}
