/*
 * Shared base for the get-status and set-status commands. It finds a device in the repository by
 * the text of its IP address. It then forwards a status path and a DeviceStatusProcessInfo to that
 * device's status object, which carries out the Get or Set named in the info. Subclasses check
 * argument counts, then call Process.
 */
using System;
using System.Reflection;
using log4net;
using Sony.WirelessStudio.Main.Utilities;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.Models;

namespace Sony.WirelessStudio.Main.Debugging
{
    internal abstract class StatusCommandBase : Command
    {
        private static readonly ILog Log = LogUtility.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        public StatusCommandBase(IDeviceRepository deviceRepository)
        {
            if (deviceRepository == null)
            {
                throw new System.ArgumentNullException(nameof(deviceRepository));
            }

            DeviceRepository = deviceRepository;
        }

        private IDeviceRepository DeviceRepository { get; }

        protected void Process(string ipAddress, string path, DeviceStatusProcessInfo processInfo)
        {
            IDevice pickedDevice = FindDevice(ipAddress);

            if (pickedDevice == null)
            {
                Log.DebugFormat("@ERROR device not found: {0}", ipAddress);
                return;
            }

            // Only DWR devices are handled. RMU, PB and BC are accepted but do nothing, and any
            // other type is logged.
            switch (pickedDevice.Type)
            {
                case DeviceType.DWR:
                    {
                        IReceiverStatus status = (pickedDevice as IReceiver).Status;
                        status.Process(path, processInfo);
                        break;
                    }
                case DeviceType.RMU:
                    break;
                case DeviceType.PB:
                    break;
                case DeviceType.BC:
                    break;
                default:
                    Log.DebugFormat("unknown device type: {0}", pickedDevice.Type);
                    break;
            }
        }

        protected IDevice FindDevice(string ipAddress)
        {
            // Compares IPAddress.ToString() with the argument by exact string equality and returns
            // the first match.
            return DeviceRepository.FindFirstDevice(device => device.IPAddress.ToString().Equals(ipAddress));
        }
    }
}
